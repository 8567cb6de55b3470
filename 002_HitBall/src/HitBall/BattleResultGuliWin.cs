/*
 * Result window shown after a battle. It picks one of five looks of the "show" controller from the
 * ammo used and left, and counts the matching player task. It then closes itself after 1.5 s, or
 * earlier on a background tap, and runs the close callback.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
	public class BattleResultGuliWin : BaseWindow
    {
        Callback callbackOnClose;
        public BattleResultGuliWin(Callback callbackOnClose = null)
        {
            this.callbackOnClose = callbackOnClose;
            createUI("HitBall", "BattleResultGuliWinUI", onUIComlete, showOpenAnimation:false, closeByBg:true);
        }

        public void onUIComlete()
        {
            GameCtrl.PlayShortSound("Sound_fighting");
            int totalAmmoCount = BattleCtrl.inst.ammoTotal;
            int leftAmmoCount = BattleCtrl.inst.ammoCount;
            // Example with 10 ammo in total: 0 left gives index 4, 1 left gives 3, 9 left gives 0,
            // 8 left gives 1, and 5 left falls through to 2.
            Controller con = comp.GetController("show");
            // The first matching branch wins, so no ammo left or 1 ammo left takes priority over
            // the used-ammo checks.
            if(leftAmmoCount == 0)
            {
                con.selectedIndex = 4;
                PlayerTask.AddAmount("finishGuliGood", 1);
            }
            else if(leftAmmoCount ==1)
            {
                con.selectedIndex = 3;
                PlayerTask.AddAmount("finishGuliExcellent", 1);
            }
            else if(totalAmmoCount == leftAmmoCount + 2)
            {
                con.selectedIndex = 1;
                PlayerTask.AddAmount("finishGuliSkilled", 1);
            }
            else if(totalAmmoCount == leftAmmoCount + 1)
            {
                con.selectedIndex = 0;
                PlayerTask.AddAmount("finishGuliPerfect", 1);
            }
            else
            {
                con.selectedIndex = 2;
                PlayerTask.AddAmount("finishGuliWonderful", 1);
            }
            // Closes by itself after 1.5 s, or at a tap on its background before that.
            doOnce(1.5f, onClose);
            // The tap acts only while the timer is still pending, so onClose cannot run a second
            // time.
            mask.onClick.Set(() => { if (Timers.inst.Exists(onClose)) { clearTimer(onClose); onClose(); } });
        }

        private void onClose(object o = null)
        {
            Close();
            // Close runs first, and an exception from the callback is logged rather than passed
            // on.
            try
            {
                callbackOnClose?.Invoke();
            }
            catch(System.Exception)
            {
                Debug.Log("提前退出场景。");
            }
        }
    }
}
