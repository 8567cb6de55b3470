/*
 * Level-up window that lists the rewards configured for the player's new level, one pooled list
 * item per non-zero plane, gold or diamond reward, with each item's type controller set to page 0,
 * 1 or 2 to pick its layout. A cash reward is offered first through HongbaoNewLevelWin when
 * PlayerCashPoint allows it, and the ad panel appears only from that window's callback; without a
 * cash reward the panel appears at once.
 */
using FairyGUI;

namespace HitBall {
	public class LevelUpWin : BaseWindow {
		public LevelUpWin() {
			createUI("HitBall", "LevelUpWinUI", onUIComlete, true, true, true);
		}

		private AD_LoadMsg adYuans;

		public void onUIComlete() {
			GameCtrl.PlayShortSound("Sound_inform");

			GetChild("btnOK").onClick.Set(onClose);

			DOPlayerLevel levelCfg = DataConfig.GetLevel(PlayerData.me.level);
			// A missing level config closes the window before any reward is listed.
			if (levelCfg == null) {
				Close();
				return;
			}

			GList list = GetChild("list").asList;
			list.RemoveChildrenToPool();
			int reward_count = 0;

			if (levelCfg.reward_plane > 0) {
				GComponent planeItem = list.AddItemFromPool().asCom;
				planeItem.GetChild("plane").asLabel.title = string.Format(GameStrings.Get("fmtLevelUpAddPlane"), levelCfg.reward_plane);
				planeItem.GetController("type").selectedIndex = 0;
				reward_count++;
			}
			if (levelCfg.reward_gold > 0) {
				GComponent goldItem = list.AddItemFromPool().asCom;
				goldItem.GetChild("gold").asLabel.title = LargeNum.ToShortString(levelCfg.reward_gold);
				goldItem.GetController("type").selectedIndex = 1;
				reward_count++;
			}
			if (levelCfg.reward_diamond > 0) {
				GComponent diamondItem = list.AddItemFromPool().asCom;
				diamondItem.GetChild("diamond").asLabel.title = "" + levelCfg.reward_diamond;
				diamondItem.GetController("type").selectedIndex = 2;
				reward_count++;
			}
			if (levelCfg.reward_cash > 0 && PlayerCashPoint.inst.canGetCash(levelCfg.reward_cash)) {
				HongbaoNewLevelWin.Show(levelCfg.reward_cash, (isOpen) => {
					showAd();
				});
			}
			else {
				showAd();
			}

			list.lineGap = reward_count > 3 ? 0 : 20;
		}
		
		private void showAd() {
			adYuans = AddComp(new AD_LoadMsg(GetChild(mainView, "ad"), true, "load_msg"));
			GetChild("btnOK").visible = false;
			// The OK button stays hidden for two seconds after the ad panel is added.
			doOnce(2f, new Callback(() => { GetChild("btnOK").visible = true; }));
		}

		private void onClose() {
			if (adYuans != null) {
				adYuans.CloseAD();
			}
			Close();
			PlayerGuide.CheckNextGuide(PlayerGuide.GUIDE_MAIN_LAB_OPEN);
		}
	}
}
