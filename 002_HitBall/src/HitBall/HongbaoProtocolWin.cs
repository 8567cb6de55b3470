/*
 * Opens a full-screen window that shows the user agreement text, loaded from the "user_protocol"
 * text resource, with a back button that closes it.
 */
using DG.Tweening;
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;


namespace HitBall
{
    public class HongbaoProtocolWin : BaseWindow
    {
        AD_VideoButtion ad;
        float cashTotal;
        GButton btnTixian;
        GButton chkAccept;
        List<GButton> items = new List<GButton>();

        public HongbaoProtocolWin()
        {
            createUI_TopTop("HitBall", "HongbaoProtocolWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            GetChild(mainView, "btnBack").onClick.Set(Close);
            // Loads the text from Resources by name, so the asset must exist in a Resources
            // folder.
            GetChild("msg").text = Resources.Load<TextAsset>("user_protocol").text;
        }
    }
}
