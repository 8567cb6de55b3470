/*
 * Floating notice on the top layer that closes itself after a stay time by playing its hide
 * transition.
 */
using FairyGUI;

namespace HitBall
{
    /// <summary>
    /// 系统提示
    /// </summary>
    public class TipFloatWin : BaseWindow
    {
        float staySeconds = STAY_SECONDS; //运行停留多少秒
        string content;

        Callback callback;

        public TipFloatWin(string content, float staySeconds = -1)
        {
            // -1 marks the default: with no argument the notice stays 1 second, while passing 2.5
            // keeps 2.5.
            this.staySeconds = (staySeconds == -1) ? TipFloatWin.STAY_SECONDS : staySeconds;
            this.content = content;
            createUI_TopTop("HitBall", "TipFloatWinUI", onUIComlete, false, false, false);
        }

        const float STAY_SECONDS = 1;

        public void onUIComlete()
        {
            if (string.IsNullOrEmpty(content)) {
                //没有内容直接不显示
                CloseImmediate();
                return;
            }

            GetChild("tip").asLabel.title = content;

            // 停留时间到后自动关闭
            doOnce(staySeconds, delegate (object o) {
                // Close runs as the completion callback of the hide transition.
                comp.GetTransition("hide").Play(Close);
            });
        }
    }
}
