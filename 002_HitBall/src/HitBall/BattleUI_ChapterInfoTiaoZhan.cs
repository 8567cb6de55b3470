/*
 * Runs challenge mode over CHAPTER_TOTAL chapters drawn from level 5 without repeats, with a bar
 * showing cleared over total. Clearing the last chapter plays a finish effect and reports the
 * finish before the result. A failure offers one revive before the result, and the result gets the
 * number of chapters cleared.
 */
using System.Collections.Generic;
using System;
using FairyGUI;

namespace HitBall
{
	public class BattleUI_ChapterInfoTiaoZhan : BattleUI_ChapterInfo
	{
		const int CHAPTER_TOTAL = PlayerModeTiaoZhan.CHAPTER_COUNT;

		GProgressBar progress;

		int fuhuoCount;

		public BattleUI_ChapterInfoTiaoZhan(GObject obj) : base(obj)
		{
			List<int> arr = DataConfig.GetChaptersOfLevel(5);
			for (int i = 0; i < CHAPTER_TOTAL; i++)
			{
				// Each pick is removed from arr, so no chapter repeats; the level-5 pool must hold
				// at least CHAPTER_TOTAL ids.
				int index = UnityEngine.Random.Range(0, arr.Count);
				chapterIds.Add(arr[index]);
				arr.RemoveAt(index);
			}

			progress = GetChild("progress").asProgress;
			progress.max = 1;
			progress.value = 0;

			AddEventListener("FU_HUO", onFuhuo);

			loadChapter();
		}

		protected override void onChapterLoaded(object o = null)
		{
		}

		protected override void onChapterClear(object data = null)
		{
			currChapterIndex++;
			// After k clears the bar shows k / CHAPTER_TOTAL, and it reaches 1 on the last clear.
			progress.value = currChapterIndex / (float)CHAPTER_TOTAL;

			if (currChapterIndex >= CHAPTER_TOTAL)
			{
				showFinishEffect();
				new BattleResultGuliWin(() => {
					BattleCtrl.inst.onChapterFinished();
					goBattleResult();
				});
			}
			else
				new BattleResultGuliWin(loadChapter);
		}

		protected override void onChapterFail(object o = null)
		{
			// FU_HUO raises fuhuoCount, so only the first failure offers a revive.
			if (fuhuoCount < 1)
			{
				new BattleResultFuhuoWin(goBattleResult);
				return;
			}
			goBattleResult();
		}

		void onFuhuo(object o = null)
		{
			fuhuoCount++;
		}

		void goBattleResult()
		{
			new BattleResultModeTiaoZhanWin(currChapterIndex);
		}

		void showFinishEffect()
		{
			GameCtrl.PlayShortSound("Sound_tankAtBirth");
			var effect = GetChild("effect").asGraph;
			GameCtrl.inst.GetEffectPrefab("Effect_tankAtBirth", (prefab) => 
			{
				var eff = UnityEngine.Object.Instantiate(prefab);
                eff.transform.localPosition = new UnityEngine.Vector3(0, 0, 300);
				eff.transform.localScale = UnityEngine.Vector3.one * 60;
				effect.SetPivot(0.5f, 0.5f);
                effect.displayObject.Dispose();
                effect.SetNativeObject(new GoWrapper(eff));
			});
		}
	}
}
