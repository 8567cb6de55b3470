/*
 * Drives the main-screen guide sequence. Each check asks PlayerGuide for the next main guide,
 * opens the matching guide UI, broadcasts GUIDE_SHOW with its id and marks it done at once. A
 * GUIDE_NEXT event first broadcasts GUIDE_DONE and then runs the next check. guideNow is static,
 * so other code can read which guide is current.
 */
using FairyGUI;

namespace HitBall
{
    public class MainUI_Guide : BaseComponent
    {
        public static int guideNow = PlayerGuide.GUIDE_NONE;
        MainUI mainUI;
        public MainUI_Guide(MainUI mainUI) : base()
        {
            this.mainUI = mainUI;
            AddEventListener("GUIDE_NEXT", CheckGuide);
            guideNow = PlayerGuide.GUIDE_NONE; doCheckGuide();
        }

        void doCheckGuide()
        {
            guideNow = PlayerGuide.inst.GetNextGuideMain();
            switch (guideNow)
            {
                case PlayerGuide.GUIDE_MAIN_START_GAME:
                    new GuideUI_Main_StartGame();
                    break;
                case PlayerGuide.GUIDE_MAIN_BUY_TANK:
                    new GuideUI_Main_BuyTank();
                    break;
                case PlayerGuide.GUIDE_MAIN_MERGE_TANKS:
                    new GuideUI_Main_MergeTank();
                    break;
                case PlayerGuide.GUIDE_MAIN_SELL_TANK:
                    new GuideUI_Main_SellTank();
                    break;
                case PlayerGuide.GUIDE_MAIN_START_ENDLESS_GAME:
                    // Without cash points this guide is dropped: guideNow returns to none, and no
                    // show event is sent and no done mark is set.
                    if (!PlayerCashPoint.isEnabled)
                    {
                        guideNow = PlayerGuide.GUIDE_NONE;
                        return;
                    }
                    new GuideUI_Main_StartEndlessGame();
                    break;
                case PlayerGuide.GUIDE_MAIN_LAB_OPEN:
                    new GuideUI_Main_LabOpen();
                    break;
                case PlayerGuide.GUIDE_MAIN_LAB_ACTIVATE:
                    // Needs the lab window already open; if it is not, no guide UI is created, but
                    // the id is still broadcast and marked done.
                    if (LaboratoryWin.inst != null)
                        new GuideUI_Main_LabActivate();
                    break;
                case PlayerGuide.GUIDE_MAIN_LAB_TASK:
                    if (LabTaskUI.inst != null)
                        new GuideUI_Main_LabTask();
                    break;
                // Any other id, including none, resets guideNow and returns without sending
                // events.
                default:
                    guideNow = PlayerGuide.GUIDE_NONE;
                    return;
            }
            EventManager.GetInstance.DispatchEvent("GUIDE_SHOW", guideNow);
            // Marked done as soon as it is shown, not when the player finishes it.
            PlayerGuide.inst.SetGuideDone(guideNow);
        }

        void CheckGuide(object o=null)
        {
            EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
            doCheckGuide();
        }
    }
}
