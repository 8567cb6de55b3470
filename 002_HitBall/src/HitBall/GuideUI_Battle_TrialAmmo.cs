/*
 * Battle guide offering a trial ammo. The constructor looks up the ammo config and fills in the
 * icon and description; a click anywhere stores the ammo id in BattleCtrl before advancing the
 * guide.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class GuideUI_Battle_TrialAmmo : GuideUI_Battle
    {
        private int ammoId;

        public GuideUI_Battle_TrialAmmo(int ammoId) : base("GuideUI_Battle_TrialAmmo")
        {
            DOPaoDan paodan = DataConfig.GetPaoDan(ammoId);
            // With no config for ammoId, the guide advances at once and leaves the view unfilled,
            // with the ammoId field still 0.
            if (paodan == null) {
                //没有这个炮弹
                PlayerGuide.CheckNextGuide();
                return;
            }

            this.ammoId = ammoId;

            GetChild("ammo").asLoader.url = HitBallUI.UI_ItemUrl(paodan.icon); ;  //icon图标
            GetChild("desc").text = paodan.desc; //描述
            GetChild("btnTrial").visible = false; //"试用"按钮
            comp.onClick.Set(onClick); //点击整个界面

        }

        void onClick()
        {
            BattleCtrl.inst.usingAmmoId = ammoId;
            PlayerGuide.CheckNextGuide();
        }

        void onClickMe()
        {
            PlayerGuide.CheckNextGuide();
        }
    }
}
