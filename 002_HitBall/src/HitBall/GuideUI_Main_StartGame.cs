/*
 * Start-game guide exposed through a static inst so other code can realign it. inst is set when
 * the UI completes and cleared on Dispose. Refresh repositions op over the start button and then
 * has the tip re-mirror op and keep its label inside the screen width.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Main_StartGame : GuideBaseUI
    {
        public static GuideUI_Main_StartGame inst;

        public GGraph op { get; private set; }

        public GuideUI_Main_StartGame() : base("GuideUI_Main_StartGame") {
        }

        public override void onUIComlete()
        {
            inst = this;
            GButton btnStart = MainUI.inst.startGames.btnStart;

            op = GetChild("op").asGraph;
            op.size = btnStart.size;
            op.xy = comp.GlobalToLocal(btnStart.parent.LocalToGlobal(btnStart.xy));

            tip = new GuideUI_Main_StartGameTip(this);
            base.onUIComlete();
        }

        /// <summary>
        /// tip is only set in onUIComlete, and the tip's children exist only after its own UI
        /// completes, so both views must be ready before this is called.
        /// </summary>
        public void Refresh() {
            GButton btnStart = MainUI.inst.startGames.btnStart;
            op = GetChild("op").asGraph;
            op.size = btnStart.size;
            op.xy = comp.GlobalToLocal(btnStart.parent.LocalToGlobal(btnStart.xy));

            (tip as GuideUI_Main_StartGameTip).Refresh();
        }

        public override void Dispose()
        {
            inst = null;
            base.Dispose();
        }
    }

    public class GuideUI_Main_StartGameTip : GuideBaseUITip<GuideUI_Main_StartGame>
    {
        Transition handHit;

        public GuideUI_Main_StartGameTip(GuideUI_Main_StartGame guideUI) : base("GuideUI_Main_StartGameTip", guideUI)
        {
        }

        public override void onUIComlete()
        {
            Refresh();
            AddComp<GuideHand>(new GuideHand(GetChild("hand"), true));
            base.onUIComlete();
        }

        public void Refresh() {
            GGraph op = GetChild("op").asGraph;
            op.alpha = 0;
            op.size = guideUI.op.size;
            op.xy = op.parent.GlobalToLocal(guideUI.op.parent.LocalToGlobal(guideUI.op.xy));


            // 调整提示label的位置，范围在屏幕内
            GObject tip = GetChild("tip");
            // This keeps the label's right edge in view: with comp 720 wide, a label at x 600 that
            // is 200 wide ends at 800, so x becomes 520.
            if (tip.x + tip.width > comp.width)
            {
                tip.x = comp.width - tip.width;
            }
        }
    }

}
