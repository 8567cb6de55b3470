/*
 * Offers the pending free gold amount for watching a rewarded video ad. The constructor returns
 * before building any UI when no gold is pending.
 */
using FairyGUI;
using RS;

namespace HitBall
{
	public class FreeGoldWin : BaseWindow
	{
        AD_VideoButtion ad = null;
        LargeNum amount = LargeNum.ZERO;

        public FreeGoldWin()
        {
			amount = PlayerFreeGold.inst.GetAmount();
			// A zero amount means createUI is never called, so the window never appears.
			if (!amount.LargerThan(0)) {
                return;
            }
			createUI("HitBall", "FreeGoldWinUI", new Callback(onUIComlete), true, true, true, null, null, false, false);
        }

		public void onUIComlete()
		{
            GameCtrl.PlayShortSound("Sound_inform");

            GetChild("win/btnClose").onClick.Set(Close);
            ad = this.AddComp(new AD_VideoButtion(GetChild("btnPlay"), "add_fruit_mfzs", onAdPlayed, onAdReady));
            ad.SetTitle("x" + LargeNum.ToShortString(amount));
        }

        void onAdReady(bool isReady)
        {
            if (!isReady)
            {
                Close();
            }
        }

        void onAdPlayed(bool isFinished)
        {
            if (!isFinished)
            {
                return;
            }
			// A finished ad shows the gold CongratulationWin, adds the gold, marks the free gold
			// as taken through DoGet and closes. An ad that is not ready only closes.
			new CongratulationWin(CongratulationItemType.GOLD, amount);
            PlayerData.me.AddGold(amount);
            PlayerFreeGold.inst.DoGet();

            Close();
        }
    }
}
