/*
 * Fills the player panel used on the main and offline screens: the level tip, a gold and diamond
 * widget with both shown, income and production rates, income per second, and level with exp.
 * SetPlayerInfos runs once at construction and again on every PLAYER_INFO_UPDATED, and each run
 * also checks whether a shell can be announced as unlockable.
 */
using FairyGUI;

namespace HitBall
{
	/// <summary>
	/// 用于主UI和离线进度UI
	/// </summary>
	public class PlayerInfos : BaseComponent
	{
		PlayerGoldDiam goldDiam;

		public PlayerInfos(GObject obj) : base(obj)
		{
			this.AddComp<MainUI_TipLevel>(new MainUI_TipLevel(GetChild("level/tip")));

			goldDiam = this.AddComp<PlayerGoldDiam>(new PlayerGoldDiam(GetChild("gold_diam"), true, true));

			SetPlayerInfos();
			AddEventListener("PLAYER_INFO_UPDATED", SetPlayerInfos);

			this.AddComp<_Test>(new _Test(GetChild("level")));
		}

		public void SetPlayerInfos(object data = null)
		{
			PlayerData p = PlayerData.me;

			goldDiam.SetPlayerInfos();
			GetChild("shouyilv").asLabel.title
				= string.Format(GameStrings.Get("fmtPlayerShouYi"),
				p.rateShouYi * 100);

			GetChild("shengchanlv").asLabel.title = string.Format(GameStrings.Get("fmtPlayerIncomeRate"), p.GetRateIncome() * 100);

			// The ulong cast drops any fraction of the per-second income before formatting.
			GetChild("shouru").asLabel.title = string.Format(GameStrings.Get("fmtPlayerIncome"), LargeNum.ToShortString((ulong)p.GetIncomePerSeconds()));

			GetChild("level").asCom.GetChild("txt").text = PlayerData.me.level.ToString();
			GetChild("level").asCom.GetChild("exp").asProgress.max = p.expNextLevel;
			GetChild("level").asCom.GetChild("exp").asProgress.value = p.exp;

			checkNewAmmo();
		}

		void checkNewAmmo()
		{
			// Runs on every refresh, so a NewAmmoWin opens whenever GetTipCanUnlock returns a
			// shell, and DoGiveTip is then called with that shell's id.
			PlayerPaoDan.Info info = PlayerPaoDan.inst.GetTipCanUnlock();
			if(info != null)
			{
				new NewAmmoWin(info);
				PlayerPaoDan.inst.DoGiveTip(info.id);
			}
		}
	}
}
