/*
 * Grows an effect from 40% of its authored scale up to that full scale over half a second after it
 * spawns.
 */
using UnityEngine;

namespace HitBall
{   
    public class BattleSkillHoleEffect : MonoBehaviour
    {
        private const float duration = 0.5f;//持续时间
        private const float scaleFrom = 0.4f;//缩放大小
        private Vector3 speedScale;//缩放速度
        private Vector3 endScale;
        private float timeCount = 0;

        void Awake()
        {
            this.endScale = this.transform.localScale;
            this.transform.localScale = this.endScale * scaleFrom;
            // This is growth per second: an authored scale of 1 starts at 0.4 and grows by 1.2 per
            // second.
            this.speedScale = (this.endScale - this.transform.localScale) / duration;
        }

        // Update is called once per frame
        void Update()
        {
            if (this.timeCount<duration)//当值小于持续时间
            {
                this.timeCount += Time.deltaTime;
                this.transform.localScale += this.speedScale * Time.deltaTime;//缩放帧
            }
        }
    }
}
