namespace HitBall
{
	public class BattleUI_Guide : BaseComponent
	{
		/// <summary>
		/// Static, so the current guide id is shared across instances and reset each time a new one
		/// is built.
		/// </summary>
		static int guideNow = 0;

		public BattleUI_Guide()
		{
			AddEventListener("GUIDE_NEXT", CheckGuide);
			guideNow = 0;
		}

		void doCheckGuide()
		{
			bool openFirstSkill = false;

			// The skill energy is filled for guide 7 on level 1, sublevel 5 before the mode check,
			// so it happens in any mode.
			if (!PlayerGuide.inst.isGuideDone(7) && BattleCtrl.inst.levelId == 1 && BattleCtrl.inst.subLevelId == 5)
			{
				BattleUI.inst.btnSkill.SetEnergyFullForGuide();
				openFirstSkill = true;
			}

			// Tutorial prompts appear only in mode 0.
			if (BattleCtrl.mode != BattleCtrl.MODE_NORMAL) return;

			guideNow = PlayerGuide.inst.GetGuideBattle(BattleCtrl.inst.chapterId, openFirstSkill);
			switch (guideNow)
			{
				case 5:
					new GuideUI_Battle_Goal();
					break;
				case 6:
					new GuideUI_Battle_Shoot();
					break;
				case 7:
					new GuideUI_Battle_Skill();
					break; 
				case 8:
					new GuideUI_Battle_Tricks();
					break;
				case 9:
					new GuideUI_Battle_ShootBomb();
					break;
				case 10:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo2);
					break;
				case 11:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo3);
					break;
				case 12:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo4);
					break;
				case 13:
					new GuideUI_Battle_TrialAmmo(AmmoType.Ammo5);
					break;
				default:
					// No matching guide: the id is cleared and nothing is dispatched or marked
					// done.
					guideNow = 0;
					return;
			}
			EventManager.GetInstance.DispatchEvent("GUIDE_SHOW", guideNow);
			// The guide is marked done as soon as it is shown, so it will not repeat even if it is
			// closed early.
			PlayerGuide.inst.SetGuideDone(guideNow);

		}

		void CheckGuide(object o = null)
		{
			EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
			doCheckGuide();
		}
	}
}
