/*
 * Static entry points that switch to the main or battle screen with matching background music,
 * plus helpers for package item URLs, audio clips and reloading UI strings for the current
 * language.
 */
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine;

namespace HitBall {
    /// <summary>
    /// UI的创建，其实全部用的是异步模式
    /// </summary>
    public class HitBallUI
    {
        public static void ShowMainUI() {
            Physics.gravity = new Vector3(0, -9.8f, 0); //恢复设置
            var ctrl = new MainUI();

            GameCtrl.StopAllMusic();
            GameCtrl.PlayMusic("bgm");
        }

        public static void ShowBattleUI(int sceneId) {
            var ctrl = new BattleUI();

            GameCtrl.StopAllMusic();
            // The track name includes the scene id, so scene 3 plays Sound_environment_3.
            GameCtrl.PlayMusic("Sound_environment_" + sceneId);
        }



        public static string UI_ItemUrl(string uiName) {
            // This overload defaults the package to HitBall; the two-argument overload takes any
            // package.
            return UI_ItemUrl("HitBall", uiName);
        }

        public static string UI_ItemUrl(string pkgName, string uiName) {
            return UIPackage.GetItemURL(pkgName, uiName);
        }

        public static AudioClip UI_AudioUrl(string uiName) {
            return UI_AudioUrl("HitBall", uiName);
        }

        public static AudioClip UI_AudioUrl(string pkgName, string uiName) {
            var clip = UIPackage.GetItemAsset(pkgName, uiName);
            // Only an NAudioClip asset yields a clip; any other asset, or none, gives null.
            if (clip is NAudioClip) {
                NAudioClip naudio = clip as NAudioClip;
                return naudio.nativeClip;
            }
            return null;
        }

        public static void SetCurrentLanguage() {
            var asset = Resources.Load<TextAsset>("UIStrings_" + Languages.currLang);
            if (asset == null) return;
            UIPackage.SetStringsSource(new XML(asset.text));
            // Every item in every loaded package has its translated flag cleared, so none counts
            // as already translated under the new strings; a missing strings asset leaves
            // everything as it was.
            foreach (var pkg in UIPackage.GetPackages()) {
                foreach (var pi in pkg.GetItems())
                    pi.translated = false;
            }
        }
    }

}
