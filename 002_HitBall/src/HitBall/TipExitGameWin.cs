/*
 * Exit confirmation window kept to a single instance through the static inst, which Show checks
 * and doClose clears. On completion it closes three named ads and shows an exit_game plaque ad. It
 * closes itself without the close animation when GUIDE_SHOW is raised.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class TipExitGameWin : BaseWindow
    {
        /// <summary>
        /// 退出前图片广告
        /// </summary>
        private AD_Plaque adPlaque;

        public static TipExitGameWin inst { get; private set; }

        public static void Show() {
            // inst is set only after the constructor returns, so calling Show while a window is
            // open does nothing.
            if (inst != null) return;
            inst = new TipExitGameWin();
        }

        public TipExitGameWin()
        {
            createUI_TopTop("HitBall", "TipExitGameWinUI", onUIComlete, true, true, true);
        }

        public void onUIComlete()
        {
            GameCtrl.PlayShortSound("Sound_inform");
            GetChild("btnOK").onClick.Set(onClickOK);
            GetChild("btnCancel").onClick.Set(()=> doClose());

            ADUtils.CloseAd("tx_msg");
            ADUtils.CloseAd("load_msg");
            ADUtils.CloseAd("yuans");

            adPlaque = AddComp<AD_Plaque>(new AD_Plaque("exit_game"));
            AddEventListener("GUIDE_SHOW", onGuideShow);
        }

        void onGuideShow(object o = null) {
            showCloseAnimation = false;
            doClose();
        }

        void closeAD(object o = null) {
            adPlaque?.CloseAD();
            adPlaque = null;
        }

        void doClose() {
            closeAD(null);
            inst = null;
            Close();
        }

        /// <summary>
        /// The window and its ad close before PlatformUtils exits the application.
        /// </summary>
        void onClickOK()
        {
            doClose();
            PlatformUtils.ApplicationExit();
        }
    }

}
