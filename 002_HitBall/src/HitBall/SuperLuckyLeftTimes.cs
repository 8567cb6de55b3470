/*
 * Shows how many draws remain today from SuperLuckyData.chancesLeft, split into free and video
 * chances.
 */
using FairyGUI;

namespace HitBall
{
    public class SuperLuckyLeftTimes : BaseComponent
    {
        GTextField info;
        GObject sp;
        public SuperLuckyLeftTimes(GObject obj) : base(obj)
        {
            info = GetChild("info").asTextField;
            sp = GetChild("sp");
            Refresh();
        }

        public void Refresh()
        {
            int chancesLeft = SuperLuckyData.inst.chancesLeft;
            if (chancesLeft <= 0)
            {
                // At zero, the message names the full daily count of ten.
                info.text = string.Format("明天再来重置{0}次免费次数！", SuperLuckyData.CHANCES_PER_DAY);
                sp.visible = false;
                return;
            }
            else if (chancesLeft > SuperLuckyData.CHANCES_AD_PER_DAY)
            {
                // Above eight, the excess is free: 10 left shows 2 free draws, 9 left shows 1.
                info.text = string.Format("剩余免费抽奖次数：{0}", chancesLeft - SuperLuckyData.CHANCES_AD_PER_DAY);
                sp.visible = false;
            }
            else
            {
                // From eight down, every chance needs a video, and sp is shown.
                info.text = string.Format("剩余视频抽奖次数：{0}", chancesLeft);
                sp.visible = true;
            }
        }
    }
}
