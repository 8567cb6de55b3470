using FairyGUI;

namespace HitBall
{
    /// <summary>
    /// Runs hall tutorial steps in order; each "GUIDE_NEXT" closes the current step and opens the
    /// next.
    /// </summary>
    public class MainUI_Guide : BaseComponent
    {
        public static int guideNow = 0;
        MainUI mainUI;
        public MainUI_Guide(MainUI mainUI) : base()
        {
            this.mainUI = mainUI;
            AddEventListener("GUIDE_NEXT", CheckGuide);
            guideNow = 0; doCheckGuide();
        }

        void doCheckGuide()
        {
            // guideNow stays 0 when no step is shown, and other code can read it to know if a
            // guide is active.
            guideNow = PlayerGuide.inst.GetNextGuideMain();
            switch (guideNow)
            {
                case 1:
                    new GuideUI_Main_StartGame();
                    break;
                case 2:
                    new GuideUI_Main_BuyTank();
                    break;
                case 3:
                    new GuideUI_Main_MergeTank();
                    break;
                case 4:
                    new GuideUI_Main_SellTank();
                    break;
                case 17:
                    // The endless guide only applies with cash points on; otherwise it is skipped
                    // without being marked done.
                    if (!PlayerCashPoint.isEnabled)
                    {
                        guideNow = 0;
                        return;
                    }
                    new GuideUI_Main_StartEndlessGame();
                    break;
                case 14:
                    new GuideUI_Main_LabOpen();
                    break;
                case 15:
                    // Steps 15 and 16 need their window open; if not, nothing shows, yet the step
                    // is still announced and marked done.
                    if (LaboratoryWin.inst != null)
                        new GuideUI_Main_LabActivate();
                    break;
                case 16:
                    if (LabTaskUI.inst != null)
                        new GuideUI_Main_LabTask();
                    break;
                default:
                    guideNow = 0;
                    return;
            }
            EventManager.GetInstance.DispatchEvent("GUIDE_SHOW", guideNow);
            PlayerGuide.inst.SetGuideDone(guideNow);
        }

        void CheckGuide(object o=null)
        {
            EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
            doCheckGuide();
        }
    }
}
