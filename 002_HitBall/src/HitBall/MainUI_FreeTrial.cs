/*
 * Decides whether to interrupt a normal game start with a free offer window. CheckTrial acts only
 * for players past the new-player chapter count. It tries the ammo offer and then the LvCheng
 * offer, returning as soon as one window takes over the callback; otherwise it clears both flags
 * and calls the callback itself. Each offer can fire only if its static flag was set, and the flag
 * is cleared on the first check whatever the outcome.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
    public class MainUI_FreeTrial : BaseComponent
    {
        public static bool needCheckFreeAmmo = false, needCheckFreeLvCheng = false;
        static AD_VideoDetectReady adFreeGold;
        public static bool isAdFreeGoldReady
        {
            get
            {
                // True only when an instance has created the ad watcher, the ad reports ready, and
                // there is free gold left to give.
                return adFreeGold != null && adFreeGold.isReady && PlayerFreeGold.inst.GetAmount().LargerThan(0);
            }
        }

        public static void CheckFreeGold()
        {
            // Nothing is shown while a guide layer is up.
            if (GameCtrl.isShowingLayerGuide)
                return;
            if (isAdFreeGoldReady)
                new FreeGoldWin();
        }

        public MainUI_FreeTrial()
        {
            adFreeGold = AddComp<AD_VideoDetectReady>(new AD_VideoDetectReady("add_fruit_mfzs"));
            adFreeGold.AutoRefresh();
        }
        
        const float RATE_FREE_AMMO = 0.33f;
        const float RATE_FREE_LVCHENG = 0.25f;

        public static void CheckTrial(Callback callback)
        {
            if (PlayerData.me.finishChapter > DataConfig.CHAPTER_COUNT_NEW_PLAYER)
            {
                if (CheckFreeAmmo(callback))
                    return;
                if (CheckFreeLvCheng(callback))
                    return;
            }
            needCheckFreeAmmo = false;
            needCheckFreeLvCheng = false;
            if (callback != null)
                callback();
        }
        public static bool CheckFreeAmmo(Callback callback)
        {
            if (needCheckFreeAmmo)
            {
                // Cleared before the roll, so a failed roll or an empty locked list still uses up
                // this chance.
                needCheckFreeAmmo = false;
                // The float overload of Random.Range includes 1, and with a rate of 0.33 roughly a
                // third of checks pass.
                if (!GameCtrl.isShowingLayerGuide && UnityEngine.Random.Range(0f, 1f) <= RATE_FREE_AMMO)
                {
                    var list = PlayerPaoDan.inst.GetAllLocked();
                    if (list.Count > 0)
                    {
                        // The window receives the callback, so the game start continues from that
                        // window rather than from here.
                        new FreeAmmoWin(list[UnityEngine.Random.Range(0, list.Count)], callback);
                        return true;
                    }
                }
            }
            return false;
        }
        public static bool CheckFreeLvCheng(Callback callback)
        {
            if (needCheckFreeLvCheng)
            {
                needCheckFreeLvCheng = false;
                // Skipped while an ad-granted LvCheng is in use (usingId_AD above 0), otherwise a
                // 0.25 roll.
                if (!GameCtrl.isShowingLayerGuide && PlayerLvCheng.inst.usingId_AD <= 0 && UnityEngine.Random.Range(0f, 1f) <= RATE_FREE_LVCHENG)
                {
                    var list = PlayerLvCheng.inst.GetAllLocked();
                    if (list.Count > 0)
                    {
                        new FreeLvChengWin(list[UnityEngine.Random.Range(0, list.Count)], callback);
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
