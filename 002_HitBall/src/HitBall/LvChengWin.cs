/*
 * Browser for PlayerLvCheng entries in a virtual list, where the first item in view is the current
 * entry. Every scroll calls showLvCheng, which records currentId, shows the entry's name and
 * chapter-based unlock progress, toggles the arrows and picks the state page. Use makes currentId
 * the permanent choice, a finished ad makes it the ad choice, and the rand toggle switches random
 * mode; each of these writes to PlayerLvCheng.inst and then redraws. The opening entry comes from
 * getDefaultId, and an id n is scrolled to as list index n - 1.
 */
using System;
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;


namespace HitBall {
	public class LvChengWin : BaseWindow {
		private AD_VideoButtion ad;
		private int targetId;
		private int currentId;
		private PlayerLvCheng LvCheng;
		private Controller state;
		private GList list;
		private GObject btnLeft, btnRight;
		private GTextField name, num;
		private GProgressBar progress;

		private GButton rand;

		public LvChengWin(int targetId = 0) {
			this.targetId = targetId;
			createUI("HitBall", "LvChengWinUI", onUIComlete, true, true, true);
		}

		public void onUIComlete() {
			GetChild("win/btnClose").onClick.Set(Close);
			LvCheng = PlayerLvCheng.inst;
			btnLeft = GetChild("btnLeft");
			btnRight = GetChild("btnRight");
			btnLeft.onClick.Set(onClickLeft);
			btnRight.onClick.Set(onClickRight);
			GetChild("btnUse").onClick.Set(onClickUse);
			ad = AddComp(new AD_VideoButtion(GetChild("btnPlay"), "home_mfzs", onAdPlayed));
			ad.AutoRefresh();

			state = comp.GetController("state");
			list = GetChild("list").asList;
			name = GetChild("name").asTextField;
			num = GetChild("num").asTextField;
			progress = GetChild("progress").asProgress;
			rand = GetChild("rand").asButton;

			name.text = "";
			num.text = "";
			progress.value = 0;

			rand.selected = LvCheng.isRandom;
			rand.onChanged.Set(() => {
				LvCheng.isRandom = rand.selected;
				showLvCheng();
			});

			list.SetVirtual();
			list.itemRenderer = renderItem;
			list.numItems = LvCheng.infos.Count;
			int index = getDefaultId() - 1;
			if (index >= 0 && index < DataConfig.LV_CHENG_COUNT) {
				list.ScrollToView(index);
			}

			list.scrollPane.onScroll.Add(showLvCheng);
			showLvCheng();
		}
		
		/// <summary>
		/// Picks the opening entry: the constructor's targetId when positive, else a random locked
		/// entry not already granted by ad, else the last unlocked entry in infos order, else id 1.
		/// </summary>
		private int getDefaultId() {
			if (targetId > 0) {
				return targetId;
			}
			
			List<int> lockedButCanUseAD = new List<int>();
			List<int> unlocked = new List<int>();
			foreach (PlayerLvCheng.Info info in LvCheng.infos) {
				if (!info.isLocked) {
					unlocked.Add(info.id);
				}
				if (info.isLocked && LvCheng.usingId_AD != info.id) {
					lockedButCanUseAD.Add(info.id);
				}
			}

			if (lockedButCanUseAD.Count > 0) {
				return lockedButCanUseAD[UnityEngine.Random.Range(0, lockedButCanUseAD.Count)];
			}

			if (unlocked.Count > 0) {
				return unlocked[unlocked.Count - 1];
			}

			return 1;
		}

		/// <summary>
		/// Returns -1 in random mode so no entry shows as in use; otherwise the ad choice wins, so
		/// usingId 2 with usingId_AD 5 gives 5.
		/// </summary>
		private int getUsingId() {
			if (LvCheng.isRandom) {
				return -1;
			}
			return LvCheng.usingId_AD > 0 ? LvCheng.usingId_AD : LvCheng.usingId;
		}

		private void onClickRight() {
			int index = list.GetFirstChildInView();
			if (index + 1 < list.numItems) {
				list.ScrollToView(index + 1, true);
			}
		}

		private void onClickLeft() {
			int index = list.GetFirstChildInView();
			if (index > 0) {
				list.ScrollToView(index - 1, true);
			}
		}

		private void onClickUse() {
			// Clearing the ad choice lets getUsingId fall back to usingId; ids outside
			// 1..LV_CHENG_COUNT are not stored.
			LvCheng.usingId_AD = -1;
			if (currentId > 0 && currentId <= DataConfig.LV_CHENG_COUNT) {
				LvCheng.usingId = currentId;
			}
			LvCheng.isRandom = false;
			showLvCheng();
		}
		
		private void onAdPlayed(bool isFinished) {
			if (!isFinished) {
				return;
			}
			if (currentId > 0 && currentId <= DataConfig.LV_CHENG_COUNT) {
				LvCheng.usingId_AD = currentId;
			}
			LvCheng.isRandom = false;
			showLvCheng();
		}

		private void showLvCheng() {
			int index = list.GetFirstChildInView();
			btnLeft.visible = index > 0;
			btnRight.visible = index + 1 < LvCheng.infos.Count;
			if (index >= 0 && index < LvCheng.infos.Count) {
				var info = LvCheng.infos[index];
				currentId = info.id;
				name.text = info.lvCheng.name;
				progress.max = 100;
				if (info.lvCheng.unlock_level > 0) {
					// Integer percentage of finished chapters against unlock_level, so 3 of 8
					// gives 300 / 8 = 37.
					progress.value = PlayerData.me.finishChapter * 100 / info.lvCheng.unlock_level;
					num.text = string.Format(GameStrings.Get("fmtLvChengUnlock"), PlayerData.me.finishChapter, info.lvCheng.unlock_level);
					num.visible = true;
					progress.visible = true;
				}
				else {
					num.visible = false;
					progress.visible = false;
				}

				int usingId = getUsingId();
				// State pages are 1 for the entry in use, 3 for a locked entry and 0 for an
				// unlocked entry not in use.
				if (info.id == usingId) {
					state.selectedIndex = 1;
				}
				else if (info.isLocked) {
					state.selectedIndex = 3;
				}
				else {
					state.selectedIndex = 0;
				}

				rand.selected = LvCheng.isRandom;
			}
		}

		/// <summary>
		/// Indexes outside infos get a null icon url.
		/// </summary>
		private void renderItem(int index, GObject item) {
			GLoader icon = GetChild(item, "icon").asLoader;
			string url = null;
			if (index >= 0 && index < LvCheng.infos.Count) {
				url = HitBallUI.UI_ItemUrl(LvCheng.infos[index].lvCheng.icon);
			}
			icon.icon = url;
		}
	}
}
