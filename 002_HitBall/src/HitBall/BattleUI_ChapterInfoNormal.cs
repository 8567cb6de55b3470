/*
 * Runs a normal stage of five chapters, shown by markers c1 to c5, with c5 flagged as last.
 * Chapter ids come from the fixed list for the player's next chapter, or else one random pick per
 * level from 1 to 5. Each clear marks its marker done and loads the next chapter through an
 * encouragement window. After the last clear the finish is reported, and a success window follows,
 * possibly after a cash window.
 */
using System.Collections.Generic;
using System;
using FairyGUI;

namespace HitBall
{
	public class BattleUI_ChapterInfoNormal : BattleUI_ChapterInfo
	{
		const int CHAPTER_TOTAL = 5;

		List<BattleUI_ChapterState> chapters = new List<BattleUI_ChapterState>();

		public BattleUI_ChapterInfoNormal(GObject obj) : base(obj)
		{
			// 章节固定转盘		
			int currChapterId = PlayerData.me.finishChapter + 1;						
			chapterIds = DataConfig.GetFixedChapterIds(currChapterId);
			if (chapterIds.Count == 0)
			{
				for (int i = 1; i <= CHAPTER_TOTAL; i++)
				{
					List<int> rndArr = DataConfig.GetChaptersOfLevel(i);
					// A level with no chapters falls back to a uniform pick from 1 to
					// CHAPTER_COUNT.
					int chapterId = rndArr.Count > 0 ? rndArr[UnityEngine.Random.Range(0, rndArr.Count)] : UnityEngine.Random.Range(0, DataConfig.CHAPTER_COUNT) + 1;
					chapterIds.Add(chapterId);
				}
			}
			GetChild("chapter").text = currChapterId.ToString();
			GetChild("chapter2").text = (currChapterId + 1).ToString();
			for (int i = 1; i <= CHAPTER_TOTAL; i++)
				chapters.Add(AddComp(new BattleUI_ChapterState(GetChild("c" + i), i == CHAPTER_TOTAL)));

			loadChapter();
		}

		protected override void onChapterLoaded(object o = null)
		{
			// Index 4, the fifth chapter, opens the last-chapter window with the fifth marker
			// instead of marking it directly. A negative index marks nothing.
			if (currChapterIndex + 1 >= CHAPTER_TOTAL)
				new BattleLastChapterWin(chapters[4]);
			else if (currChapterIndex >= 0)
				chapters[currChapterIndex].SetDoing();
		}

		protected override void onChapterClear(object o = null)
		{
			chapters[currChapterIndex].SetDone();
			currChapterIndex++;
			if (currChapterIndex >= chapterIds.Count)
				new BattleResultGuliWin(() => {
					BattleCtrl.inst.onChapterFinished();
					if (PlayerCashPoint.isEnabled)
					{
						float cash = PlayerCashPoint.inst.cashOfNormalMode.GetNext();
						if (cash > 0)
						{
							HongbaoStageNormalWin.Show(cash, (isOpened) => {
								new BattleResultSuccWin(isOpened);
							});
							return;
						}
					}									
					new BattleResultSuccWin(false);
			});
			else
				new BattleResultGuliWin(loadChapter);
		}

		protected override void onChapterFail(object o = null)
		{
			new BattleResultFuhuoWin(() => new BattleResultFailWin());
		}
	}
}
