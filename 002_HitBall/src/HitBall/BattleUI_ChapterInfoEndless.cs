/*
 * Runs endless mode. One chapter at a time is appended from a level pool picked by how many have
 * been played, and the cleared count is compared with the best stored in PlayerModeEndless. Each
 * clear passes through an encouragement window and an optional cash window before the next
 * chapter. A failure offers one revive, then an optional cash window, then the result.
 */
using System.Collections.Generic;
using System;
using FairyGUI;

namespace HitBall
{
	public class BattleUI_ChapterInfoEndless : BattleUI_ChapterInfo
	{
		GProgressBar progress;
		GLabel currScore;
		GLabel newScore;

		bool isNewScore;

		Controller ctrlIsNew;

		BattleUI_ChapterHongbao cashPoint;

		int fuhuoCount;

		public BattleUI_ChapterInfoEndless(GObject obj) : base(obj)
		{
			ctrlIsNew = comp.GetController("isNew");
			ctrlIsNew.selectedIndex = 0;

			progress = GetChild("progress").asProgress;
			progress.max = 1;
			progress.value = 0;

			currScore = GetChild("currScore").asLoader.component.asLabel;
			newScore = GetChild("newScore").asLoader.component.asLabel;

			setScore(PlayerModeEndless.inst.chapterScore);

			AddEventListener("FU_HUO", onFuhuo);

			// Must exist before loadChapter, which refreshes it.
			cashPoint = AddComp(new BattleUI_ChapterHongbao(GetChild("cashPoint")));
			// The flag is hidden while cash can be collected.
			GetChild("flag").alpha = cashPoint.canGetCash ? 0 : 1;

			loadChapter();
		}

		void setScore(int score)
		{
			currScore.title = "" + score;
			newScore.title = "" + score;
		}

		protected override void loadChapter()
		{
			cashPoint.refresh(currChapterIndex, isNewScore);

			//前10个关卡放一级章节库，11-20放二级，21-30放三级，之后放四级和五级
			List<int> rndArr;
			// With 15 chapters already in chapterIds, the next one comes from level 2. From 30 on,
			// levels 4 and 5 form one pool.
			if (chapterIds.Count < 10) rndArr = DataConfig.GetChaptersOfLevel(1);
			else if (chapterIds.Count < 20) rndArr = DataConfig.GetChaptersOfLevel(2);
			else if (chapterIds.Count < 30) rndArr = DataConfig.GetChaptersOfLevel(3);
			else rndArr = DataConfig.GetChaptersOfLevel(4, 5);

			chapterIds.Add(rndArr[UnityEngine.Random.Range(0, rndArr.Count)]);

			base.loadChapter();
		}

		protected override void onChapterLoaded(object o = null)
		{
		}

		protected override void onChapterClear(object data = null)
		{
			currChapterIndex++;
			// Beating the best shows the new count. Otherwise progress is the fraction of the best
			// reached: 4 cleared against a best of 8 gives 0.5. A best of 0 is never divided by,
			// since the first clear gives 1 > 0.
			if (currChapterIndex > PlayerModeEndless.inst.chapterScore)
			{
				isNewScore = true;
				setScore(currChapterIndex);
			}
			else progress.value = (float)currChapterIndex / PlayerModeEndless.inst.chapterScore;

			new BattleResultGuliWin(afterShowGuli);
		}
		void afterShowGuli()
		{
			ctrlIsNew.selectedIndex = isNewScore ? 1 : 0;
			PlayerModeEndless.inst.DoModeEnd(currChapterIndex);
			if (PlayerCashPoint.isEnabled)
			{
				cashPoint.refresh(currChapterIndex, isNewScore);
				// Cash is offered only while today's endless chance remains. The next chapter then
				// loads from the cash window's callback, or at once when there is no cash.
				float cash = PlayerCashPoint.inst.haveEndlessChanceToday() ? PlayerCashPoint.inst.cashOfEndlessMode.GetNext() : 0;
				if (cash > 0)
				{
					HongbaoStageEndlessWin.Show(cash, (result) => {
						loadChapter();
					});
					return;
				}
			}
			loadChapter();
		}

		protected override void onChapterFail(object o = null)
		{
			// Only the first failure offers a revive. FU_HUO raises fuhuoCount, so later failures
			// go straight to the result.
			if (fuhuoCount < 1)
			{
				new BattleResultFuhuoWin(getBattleResult);
				return;
			}
			getBattleResult();
		}

		void onFuhuo(object o = null)
		{
			fuhuoCount++;
		}

		void getBattleResult()
		{
			// Cash on the result needs a new best of at least 3 chapters. The cash window's flag
			// is passed on as skipPlaqueAD.
			if (PlayerCashPoint.isEnabled && isNewScore && currChapterIndex >= 3)
			{
				float cash = PlayerCashPoint.inst.cashOfEndlessModeResult.GetNext();
				if (cash > 0)
				{
					HongbaoStageEndlessResultWin.Show(cash, showResult);
					return;
				}
			}
			showResult(false);
		}
		void showResult(bool skipPlaqueAD)
		{
			new BattleResultModeEndlessWin(currChapterIndex, isNewScore, skipPlaqueAD);
		}
	}
}
