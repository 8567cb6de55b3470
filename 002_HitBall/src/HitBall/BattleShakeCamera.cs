/*
 * Shakes the main camera vertically with a strength that fades to zero, then puts the camera back.
 */
using System.Collections;
using UnityEngine;

namespace HitBall
{
    public class BattleShakeCamera : MonoBehaviour
    {
        /// <summary>
        /// Captured once in Awake, which runs when Shake first adds the component; later shakes
        /// return the camera to this position even if it has moved since.
        /// </summary>
        private Vector3 orignalPos;

        private void Awake()
        {
            orignalPos = this.transform.position;
        }

        public static void Shake(float seconds, float magnitude)
        {
            var cam = Camera.main.gameObject.GetComponent<BattleShakeCamera>();
            if (cam == null)
            {
                cam = Camera.main.gameObject.AddComponent<BattleShakeCamera>();
            }

            cam.StartCoroutine(cam.doShake(seconds, magnitude));
        }

        //抖动 时间 幅度
        private IEnumerator doShake(float duration, float magnitude)
        {
            for (float elapsed = 0.0f; elapsed < duration; elapsed += Time.deltaTime)
            {
                // The decay is linear: a magnitude of 0.4 allows at most 0.2 of offset halfway
                // through.
                float power = magnitude * (1.0f - elapsed / duration);
                float yOff = Random.Range(-1.0f, 1.0f) * power;
                transform.position = new Vector3(orignalPos.x, orignalPos.y + yOff,
                    orignalPos.z);
                yield return new WaitForEndOfFrame();
            }

            this.transform.position = orignalPos;
        }
    }
}
