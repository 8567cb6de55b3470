/*
 * Opens battle tutorial windows on each GUIDE_NEXT. It first dispatches GUIDE_DONE, then asks
 * PlayerGuide which guide fits the chapter, opens that guide's window, dispatches GUIDE_SHOW with
 * its id and marks it done. Only normal mode shows guides. Each new instance resets the static
 * guideNow.
 */
namespace HitBall
{
	public class BattleUI_Guide : BaseComponent
	{
		static int guideNow = PlayerGuide.GUIDE_NONE;

		public BattleUI_Guide()
		{
			AddEventListener("GUIDE_NEXT", CheckGuide);
			guideNow = PlayerGuide.GUIDE_NONE;
		}

		void doCheckGuide()
		{
			bool openFirstSkill = false;

			// Runs before the mode check, so in any mode, level 1 sub-level 5 fills the skill
			// energy until the skill guide is done, and GetGuideBattle is told about it.
			if (!PlayerGuide.inst.isGuideDone(PlayerGuide.GUIDE_BATTLE_USE_SKILL) && BattleCtrl.inst.levelId == 1 && BattleCtrl.inst.subLevelId == 5)
			{
				BattleUI.inst.btnSkill.SetEnergyFullForGuide();
				openFirstSkill = true;
			}

			if (BattleCtrl.mode != BattleCtrl.MODE_NORMAL) return;

			guideNow = PlayerGuide.inst.GetGuideBattle(BattleCtrl.inst.chapterId, openFirstSkill);
			switch (guideNow)
			{
				case PlayerGuide.GUIDE_BATTLE_GOAL_INTRO:
					new GuideUI_Battle_Goal();
					break;
				case PlayerGuide.GUIDE_BATTLE_SHOOT_AMMO:
					new GuideUI_Battle_Shoot();
					break;
				case PlayerGuide.GUIDE_BATTLE_USE_SKILL:
					new GuideUI_Battle_Skill();
					break; 
				case PlayerGuide.GUIDE_BATTLE_SHOOT_TRICKS:
					new GuideUI_Battle_Tricks();
					break;
				case PlayerGuide.GUIDE_BATTLE_SHOOT_BOMB:
					new GuideUI_Battle_ShootBomb();
					break;
				case PlayerGuide.GUIDE_BATTLE_AMMO_TRIAL_2:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo2);
					break;
				case PlayerGuide.GUIDE_BATTLE_AMMO_TRIAL_3:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo3);
					break;
				case PlayerGuide.GUIDE_BATTLE_AMMO_TRIAL_4:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo4);
					break;
				case PlayerGuide.GUIDE_BATTLE_AMMO_TRIAL_5:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo5);
					break;
				// When no guide matches, guideNow is cleared and the method returns without
				// dispatching or marking anything.
				default:
					guideNow = PlayerGuide.GUIDE_NONE;
					return;
			}
			EventManager.GetInstance.DispatchEvent("GUIDE_SHOW", guideNow);
			PlayerGuide.inst.SetGuideDone(guideNow);

		}

		void CheckGuide(object o = null)
		{
			EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
			doCheckGuide();
		}
	}
}
