/*
 * Settings window that loads the sound, shake and language choices from GameData, writes each
 * change back, and picks a showState page from language, platform and region. Closing goes through
 * doClose so the embedded load_msg ad closes with the window. A language change closes the window
 * before GameCtrl switches language.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall {
    public class SettingWin:BaseWindow {
        GButton chkSound;
        GButton chkShake;
        GComboBox combo;

        public SettingWin() {
            createUI("HitBall", "SettingWinUI", onUIComlete, true, true);
        }

        public void onUIComlete() {
            GetChild("win/btnClose").onClick.Set(
                delegate () {
                    doClose();
                }
            );

            chkSound = GetChild("chkSound").asButton;
            chkShake = GetChild("chkShake").asButton;
            combo = GetChild("lang").asComboBox;

            // Display items and values line up by index: the first item maps to en and the second
            // to cn.
            combo.items = new string[] { GameStrings.English, GameStrings.Chinese };
            combo.values = new string[] { "en", "cn" };

            chkSound.selected = GameData.GetData<bool>("opt_sound");
            chkShake.selected = GameData.GetData<bool>("opt_shake");
            combo.value = Languages.currLang;

            chkSound.onChanged.Set(onChangeSound);
            chkShake.onChanged.Set(onChangeShake);
            combo.onChanged.Set(onChangeLanguage);

            GetChild("btnProtocol").onClick.Set(onClickProtocol);

            // 展示界面状态
            Controller showStateController = view.GetController("showState");
            // The Chinese-mainland state needs cn, a non-iPhone platform and a domestic build.
            // With isTaskTextOpen false, that case selects index 0 and every other case selects
            // index 3.
            bool isChineseChina = (Languages.currLang == "cn" && Application.platform != RuntimePlatform.IPhonePlayer && !GameCtrl.isOverSeaVersion);
            bool isTaskTextOpen = false;
            if (isChineseChina)
            {
                showStateController.selectedIndex = isTaskTextOpen ? 2 : 0;
            }
            else
            {
                showStateController.selectedIndex = isTaskTextOpen ? 1 : 3;
            }


            adYuans = AddComp<AD_LoadMsg>(new AD_LoadMsg(GetChild(mainView, "ad"), true, "load_msg"));
        }

        private AD_LoadMsg adYuans;

        private void doClose() {
            adYuans?.CloseAD();
            Close();
        }

        void onChangeSound() {
            GameData.SetBool("opt_sound", chkSound.selected);
            // Saved through both SetBool and SetData under the same key; mute is the inverse of
            // the checkbox.
            GameData.SetData("opt_sound", chkSound.selected);
            GameCtrl.SetMute(!chkSound.selected);
        }

        void onChangeShake() {
            GameData.SetBool("opt_shake", chkShake.selected);
            GameData.SetData("opt_shake", chkShake.selected);
        }

        void onChangeLanguage() {
            string lang = combo.value;
            GameData.SetString("opt_language", lang);
            GameData.SetData("opt_language", lang);

            // The window and its ad close first, and then GameCtrl applies the new language.
            doClose();
            GameCtrl.SetLanguage(lang);
        }

        void onClickProtocol()
        {
            PlatformUtils.OpenPrivacyPolicy();
        }
    }

}
