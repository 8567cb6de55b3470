/*
 * Runs the main-screen slot grid where the player's tanks sit, using at most 12 slots built from
 * one template child. The grid lays the slots out according to the player's plane count and
 * refreshes them on events. It turns each drag into a merge, move, swap or sell, trying them in
 * that order and limited by the active guide step. Once a second it counts down boxed tanks and
 * may drop a random boxed tank into an empty slot. Each MainUI_PlanesTank reads its tank from
 * PlayerData.me by slot id and tracks its own tweens so they can be killed on Dispose. Data
 * changes after a merge or move happen only once the animation has finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using FairyGUI;

namespace HitBall {
	/// <summary>
	/// 罐子窝
	/// </summary>
	public class MainUI_PlaceTanks : BaseComponent {
		/// <summary>
		/// Slot views keyed by slot id 1..12. The key is the planeId passed to PlayerData.
		/// </summary>
		private Dictionary<int, MainUI_PlanesTank> tanks = new Dictionary<int, MainUI_PlanesTank>();
		private MainUI_TankSell sell;
		private MainUI_TankSell sellEffect;
		/// <summary>
		/// Set while a drag is in progress. randomTankGift holds back a random drop while it is
		/// true.
		/// </summary>
		private bool isDragingTank;

		/// <summary>
		/// Seconds counted since the last random drop, or since an empty slot appeared.
		/// </summary>
		private int lastRandTankSec;
		/// <summary>
		/// Target delay in seconds for the next random drop. Zero means it has not been rolled yet.
		/// </summary>
		private int nextRandTankSec;

		public MainUI_PlaceTanks(GObject obj, MainUI_TankSell sell, MainUI_TankSell sellEffect) : base(obj) {
			this.sell = sell;
			this.sellEffect = sellEffect;

			// Takes the URL of the first template child before every child is removed. It then
			// builds 12 fresh copies from that URL.
			string tankUrl = GetChild("n0/n0").asCom.resourceURL;
			comp.RemoveChildren(0, comp.numChildren - 1, true);
			for (int k = 1; k <= 12; k++) {
				GObject tankObj = UIPackage.CreateObjectFromURL(tankUrl);
				comp.AddChild(tankObj);
			
				MainUI_PlanesTank tank = AddComp(new MainUI_PlanesTank(tankObj, k, onTankDragStart, onTankDragEnd, onTankDragMove));
				tanks.Add(k, tank);
			}

			AddEventListener("TANK_OUTPUT", doEventIncome);
			AddEventListener("PLANER_TANK_UPDATED", doEventTankUpdated);
			AddEventListener("PLAYER_PLANE_COUNT_UPDATED", adjustTankPlace);

			// Lays out and fills the slots once at start, because the events above only fire on
			// later changes.
			adjustTankPlace(null);
			doEventTankUpdated(null);
			doLoop(1f, procSecond, null);
		}

		/// <summary>
		/// Counts slots that currently hold a tank, in any state. Hidden slots are counted too if
		/// they hold one.
		/// </summary>
		public int GetTankCount() {
			int count = 0;
			foreach (MainUI_PlanesTank tank in tanks.Values) {
				if (tank.playerTank == null) continue;
				count++;
			}
			return count;
		}

		/// <summary>
		/// Returns the distinct tank ids on the board, sorted. Two tanks with the same id add only
		/// one entry.
		/// </summary>
		public SortedSet<int> GetTankIds() {
			SortedSet<int> tankIds = new SortedSet<int>();
			foreach (MainUI_PlanesTank tank in tanks.Values) {
				if (tank.playerTank == null) continue;
				tankIds.Add(tank.playerTank.tankId);
			}
			return tankIds;
		}

		private void doEventTankUpdated(object _data = null) {
			foreach (MainUI_PlanesTank tank in tanks.Values) {
				tank.ShowPlayerTank();
			}
		}

		/// <summary>
		/// Routes a tank's gold output to its slot by planeId. Output for a slot id that has no
		/// view is ignored.
		/// </summary>
		private void doEventIncome(object _data) {
			PlayerTankOutput planeTankGold = (PlayerTankOutput)_data;
			if (!tanks.TryGetValue(planeTankGold.planeId, out MainUI_PlanesTank tank)) return;

			tank.DoIncome(planeTankGold.outputGold);
		}

		/// <summary>
		/// Called by a slot when its drag ends. Tries merge, then move or swap, then sell, stopping
		/// at the first that succeeds. If none succeeds, the tank goes back to its own slot. During
		/// the merge guide only merging is allowed. During the sell guide only selling is allowed.
		/// </summary>
		private void onTankDragEnd(MainUI_PlanesTank tank) {
			isDragingTank = false;
			sell.SetTankOver(false);
			foreach (MainUI_PlanesTank planesTank in tanks.Values) {
				planesTank.planeBorder.visible = false;
			}
			bool isGuideMerge = MainUI_Guide.guideNow == PlayerGuide.GUIDE_MAIN_MERGE_TANKS;
			bool isGuideSell = MainUI_Guide.guideNow == PlayerGuide.GUIDE_MAIN_SELL_TANK;
			bool canMerge = !isGuideSell;
			bool canMove = !isGuideMerge && !isGuideSell;
			bool canSell = !isGuideMerge;
			if (canMerge) {
				if (checkTankMerge(tank)) {
					return;
				}
			}
			if (canMove) {
				if (checkTankMove(tank)) {
					return;
				}
			}
			if (canSell) {
				if (checkTankSell(tank)) {
					return;
				}
			}
			setTankToFront(tank);
			tank.ResetPosition(true);
		}

		/// <summary>
		/// Distance between the two tank images after mapping tank2's position into tank's parent
		/// space. The slots are siblings with different offsets, so the raw xy values cannot be
		/// compared.
		/// </summary>
		private float getTankDistance(MainUI_PlanesTank tank, MainUI_PlanesTank tank2) {
			Vector2 tankPos2 = tank2.tank.parent.LocalToGlobal(tank2.tank.xy);
			tankPos2 = tank.tank.parent.GlobalToLocal(tankPos2);
			return Vector2.Distance(tank.tank.xy, tankPos2);
		}

		/// <summary>
		/// Finds the first visible slot within 0.6 times the slot height that holds a Normal tank
		/// with the same id. The dragged tank's id must be below TANK_ID_MAX.
		/// </summary>
		private MainUI_PlanesTank getTankMerge(MainUI_PlanesTank tank) {
			foreach (MainUI_PlanesTank tank2 in tanks.Values) {
				if (!tank2.obj.visible) continue;
				if (tank == tank2) continue;
				if (getTankDistance(tank, tank2) > tank.obj.height / 2f * 1.2f) continue;
				if (tank2.playerTank == null || tank2.playerTank.state != TankState.Normal) continue;
				if (tank.playerTank.tankId >= DataConfig.TANK_ID_MAX || tank.playerTank.tankId != tank2.playerTank.tankId) continue;
				return tank2;
			}
			return null;
		}

		private bool checkTankMerge(MainUI_PlanesTank tank) {
			MainUI_PlanesTank tank2 = getTankMerge(tank);
			if (tank2 == null) return false;
			Debug.Log("合并");

			setTankToFront(tank2);

			// The dragged tank is only hidden. The target plays the merge animation and runs the
			// data merge when it finishes.
			tank.DoMerge(false, null);
			tank2.DoMerge(true, () => { 
				int unlockTankId = PlayerData.me.unlockTankId;
				
				PlayerData.me.MoveTank(tank.planeId, tank2.planeId);

				// If the merge did not raise unlockTankId, the flow moves on to the sell guide
				// step.
				if (unlockTankId >= PlayerData.me.unlockTankId) {
					PlayerGuide.CheckNextGuide(PlayerGuide.GUIDE_MAIN_SELL_TANK);
				}
			});
			return true;
		}

		/// <summary>
		/// Uses a tighter range than merge: half the slot height. An empty slot in range is
		/// returned. So is a Normal tank that cannot merge, either because its id differs or
		/// because the id is at the cap. A same-id or boxed tank in range stops the search and
		/// returns null.
		/// </summary>
		private MainUI_PlanesTank getTankMove(MainUI_PlanesTank tank) {
			foreach (MainUI_PlanesTank tank2 in tanks.Values) {
				if (!tank2.obj.visible) continue; 
				if (tank == tank2) continue;
				if (getTankDistance(tank, tank2) > tank.obj.height / 2f) continue;

				if (tank2.playerTank == null) return tank2;
				if (tank2.playerTank.state == TankState.Normal && (tank.playerTank.tankId != tank2.playerTank.tankId || tank.playerTank.tankId >= DataConfig.TANK_ID_MAX)) {
					return tank2;
				} else {
					break;
				}
			}
			return null;
		}

		private bool checkTankMove(MainUI_PlanesTank tank) {
			MainUI_PlanesTank tank2 = getTankMove(tank);
			if (tank2 == null) return false;
			Debug.Log("移动");

			// PlayerData is updated only after the tween ends. This means ShowPlayerTank never
			// redraws a slot in the middle of its animation.
			Callback callback = () => {
				PlayerData.me.MoveTank(tank.planeId, tank2.planeId);
			};

			if (tank2.playerTank == null) {
				Debug.Log("移动到空位置");
				tank.DoMove(tank2, callback, 0.2f);
			} else {
				Debug.Log("交换位置");

				setTankToFront(tank2);
				// For a swap both tanks tween toward each other. Only the second tween carries the
				// data callback, so MoveTank runs once.
				tank.DoMove(tank2, null, 0.2f);
				tank2.DoMove(tank, callback, 0.2f);

				// Dropping a max-level tank on another max-level tank lands here as a swap. A tip
				// explains that it cannot merge.
				if (tank.playerTank.tankId >= DataConfig.TANK_ID_MAX) {
					new TipFloatWin(GameStrings.Get("mergeHighestLevelTank"));
				}
			}

			return true;
		}

		/// <summary>
		/// Sells without asking when CanSellTank allows it. Otherwise it opens a confirmation
		/// window. On cancel the tank returns to its slot. It returns true in both cases, so
		/// onTankDragEnd does not snap the tank back a second time.
		/// </summary>
		private bool checkTankSell(MainUI_PlanesTank tank) {
			if (!checkTankOverSell(tank)) {
				return false;
			}
			Debug.Log("出售");
			EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
			if (PlayerData.me.CanSellTank(tank.playerTank.tankId)) {
				LargeNum sellGold = PlayerData.me.SellTank(tank.planeId, false);
				sellEffect.PlayAnim(sellGold, null);
				PlayerGuide.CheckNextGuide();
				return true;
			}
			new SellTankWin(tank.planeId, delegate(bool isSell) {
				if (isSell) {
					LargeNum sellGold = PlayerData.me.SellTank(tank.planeId, true);
					sellEffect.PlayAnim(sellGold, null);
				} else {
					setTankToFront(tank);
					tank.ResetPosition(true);
				}
				PlayerGuide.CheckNextGuide();
			});
			return true;
		}

		private bool checkTankOverTank(MainUI_PlanesTank tank) {
			float sellingRange = sell.obj.height / 2f * 1.3f;

			Vector2 tankPos = tank.tank.parent.LocalToGlobal(tank.tank.xy + tank.tank.size / 2f);
			tankPos = sell.obj.parent.GlobalToLocal(tankPos);
			Vector2 sellPos = sell.obj.xy + sell.obj.size / 2f;

			float distance = Vector2.Distance(tankPos, sellPos);
			return (distance <= sellingRange);
		}

		/// <summary>
		/// The tank counts as over the sell area when its centre is within 0.65 times the sell
		/// widget's height of the widget's centre. Both points are in the sell widget's parent
		/// space.
		/// </summary>
		private bool checkTankOverSell(MainUI_PlanesTank tank) {
			float sellingRange = sell.obj.height / 2f * 1.3f;

			Vector2 tankPos = tank.tank.parent.LocalToGlobal(tank.tank.xy + tank.tank.size / 2f);
			tankPos = sell.obj.parent.GlobalToLocal(tankPos);
			Vector2 sellPos = sell.obj.xy + sell.obj.size / 2f;

			float distance = Vector2.Distance(tankPos, sellPos);
			return (distance <= sellingRange);
		}

		/// <summary>
		/// Lights up the sell area only when the drop would not merge or move. This matches the
		/// priority used in onTankDragEnd.
		/// </summary>
		private void onTankDragMove(MainUI_PlanesTank tank) {
			if (!tank.obj.visible) {
				return;
			}
			bool sellOver = getTankMerge(tank) == null && getTankMove(tank) == null && checkTankOverSell(tank);
			sell.SetTankOver(sellOver);
		}

		private void onTankDragStart(MainUI_PlanesTank tank) {
			sell.SetTankOver(false);
			if (!tank.obj.visible) {
				return;
			}
			setTankToFront(tank);
			// Shows the border on every other visible slot holding the same tank id, as a hint of
			// where a merge is possible.
			foreach (MainUI_PlanesTank tank2 in tanks.Values) {
				if (!tank2.obj.visible) continue;  
				if (tank2.playerTank == null) continue;
				if (!tank2.tank.visible) continue;
				if (tank == tank2) continue;

				if (tank2.playerTank.tankId == tank.playerTank.tankId) {
					tank2.planeBorder.visible = true;
				}
			}
			isDragingTank = true;
		}

		/// <summary>
		/// Places every other visible slot just before this one in the child order, so this slot
		/// draws above all of them.
		/// </summary>
		private void setTankToFront(MainUI_PlanesTank tank) {
			foreach (MainUI_PlanesTank tank2 in tanks.Values) {
				if (!tank2.obj.visible) continue;
				if (tank == tank2) continue; 
				comp.SetChildIndexBefore(tank2.obj, comp.GetChildIndex(tank.obj));
			}
		}

		/// <summary>
		/// 调整位置
		/// </summary>
		private void adjustTankPlace(object data = null) {
			// Centres a near-square grid in the component. Example with 5 planes: 3 columns and 2
			// rows. The full width is 180*3-10 = 530. The last row holds 5%3 = 2 slots and is 350
			// wide, centred on its own.
			float posXPos = comp.width / 2;
			float posYPos = comp.height / 2;

			int count = PlayerData.me.planeCount;

			int boxWidth = 170;
			int boxLength = 165;
			int spaceX = 10;
			int spaceY = 0;

			int boxWidthAll = (boxWidth + spaceX);
			int boxLengthAll = (boxLength + spaceY);

			int colNum = Mathf.CeilToInt(Mathf.Sqrt(count));
			int rowNum = Mathf.CeilToInt(count * 1f / colNum);// 行数

			int totalWidth = boxWidthAll * colNum - spaceX;
			int totalHeight = boxLengthAll * rowNum - spaceY;

			float startX = posXPos - totalWidth / 2;
			float startY = posYPos - totalHeight / 2;

			float lastX = startX;
			// When count divides evenly, the last row is full and keeps startX.
			int lastCarsNum = count % colNum;
			if (lastCarsNum > 0) {
				totalWidth = (boxWidthAll) * lastCarsNum - spaceX;
				lastX = posXPos - totalWidth / 2;
			} else {
				lastCarsNum = colNum;
			}

			for (int i = 0; i < count; i++) {
				int colIndex = i % colNum;
				// With 3 columns, slot index 4 lands at column 1 of row 1.
				int rowIndex = i / colNum;
				// Only the last row uses the re-centred lastX.
				float itemStartX = (rowIndex + 1 >= rowNum) ? lastX : startX;
				tanks[i + 1].obj.SetXY(boxWidthAll * colIndex + itemStartX, boxLengthAll * rowIndex + startY);
			}
		}

		/// <summary>
		/// Simple layout: 4 columns with a 180 px step across and a 165 px step down, starting at
		/// the origin.
		/// </summary>
		private void adjustTankPlaceSimple(object data = null) {
			int count = PlayerData.me.planeCount;
			for (int i = 1; i <= count; i++) {
				tanks[i].obj.SetXY((180 * ((i - 1) % 4)), (165 * ((i - 1) / 4)));
			}
		}

		private void procSecond(object o = null) {
			randomTankGift();
			checkUnlockTankBox();
		}

		/// <summary>
		/// Counts down each boxed tank once per second. A tank showing 3 goes to 2, then 1, and is
		/// unboxed on the third tick. A value of 0 or less is left alone.
		/// </summary>
		private void checkUnlockTankBox() {
			foreach (MainUI_PlanesTank tank in tanks.Values) {
				if (tank.playerTank == null) continue;
				if (tank.playerTank.state == TankState.Normal) continue;
				if (tank.playerTank.unlockSeconds == 1) {
					tank.Unbox();
					continue;
				}
				if (tank.playerTank.unlockSeconds <= 1) continue;
				tank.playerTank.unlockSeconds--;
			}
		}

		/// <summary>
		/// 出坦克小礼物
		/// </summary>
		private void randomTankGift() {
			// With no empty slot, the counter restarts. The wait then begins again once a slot
			// frees up.
			if (!PlayerData.me.HaveEmptyPlane()) {
				lastRandTankSec = 0;
				return;
			}
			if (nextRandTankSec == 0) {
				// The integer overload of Random.Range excludes the maximum.
				nextRandTankSec = UnityEngine.Random.Range(DataConfig.RANDOM_TANK_TIME_MIN, DataConfig.RANDOM_TANK_TIME_MAX);
			}
			lastRandTankSec++;
			// The counter keeps rising during a drag, so the drop happens on the first second
			// after the drag ends.
			if (!isDragingTank && lastRandTankSec >= nextRandTankSec) {
				DORandomTank randomTank = DataConfig.GetRandomTank(PlayerData.me.unlockTankId);
				// Range(0,100) yields 0..99. A rate of 30 therefore picks level_1 for 31 of the
				// 100 values.
				int randTankLv = UnityEngine.Random.Range(0, 100) <= randomTank.randomTank_rate_1 ? randomTank.randomTank_level_1 : randomTank.randomTank_level_2;
				// A level of 0 means no drop. The counters are kept, so the roll repeats next
				// second.
				if (randTankLv > 0) {
					PlayerData.me.AddTank(randTankLv, TankState.Boxed, false);
					lastRandTankSec = 0;
					nextRandTankSec = 0;
				}
			}
		}

		/// <summary>
		/// Finds the visible slot whose tank has the same planeId and lets it handle the upgrade.
		/// </summary>
		public void FreeUpTank(PlayerTank tank, int newTankId) { 
			if (tank == null) return;
			foreach (MainUI_PlanesTank planesTank in tanks.Values) {
				if (!planesTank.obj.visible) continue;
				if (planesTank.playerTank == null) continue;
				if (tank.planeId != planesTank.playerTank.planeId) continue;
				planesTank.FreeUp(newTankId);
				break;
			}
		}

		/// <summary>
		/// Returns the first pair of different slots holding Normal tanks of the same id below
		/// TANK_ID_MAX. The search checks every ordered pair in both loops.
		/// </summary>
		public bool GetTanksCanMerge(out MainUI_PlanesTank tank1, out MainUI_PlanesTank tank2) {
			tank1 = null;
			tank2 = null;
			foreach (MainUI_PlanesTank tank in tanks.Values) {
				foreach (MainUI_PlanesTank tank3 in tanks.Values) {
					if (tank != tank3 && tank.playerTank != null && tank.playerTank.state == TankState.Normal && tank3.playerTank != null && tank3.playerTank.state == TankState.Normal && tank.playerTank.tankId == tank3.playerTank.tankId && tank.playerTank.tankId < DataConfig.TANK_ID_MAX) {
						tank1 = tank;
						tank2 = tank3;
						return true;
					}
				}
			}
			return false;
		}

		public MainUI_PlanesTank GetTankForGuideMerge() {
			return tanks[1];
		}

		/// <summary>
		/// Picks the visible Normal tank with the lowest id. On a tie the first one found is kept.
		/// </summary>
		public MainUI_PlanesTank GetTankForGuideSell() {
			MainUI_PlanesTank tank = null;
			foreach (MainUI_PlanesTank tank2 in tanks.Values) {
				if (!tank2.obj.visible) continue;
				if (tank2.playerTank == null) continue;
				if (tank2.playerTank.state != TankState.Normal) continue;
				if (tank == null) {
					tank = tank2;
					continue;
				}
				if (tank2.playerTank.tankId >= tank.playerTank.tankId) continue;
				tank = tank2;
			}
			return tank;
		}
	}

	/// <summary>
	/// 罐子窝（新的）
	/// </summary>
	public class MainUI_PlanesPlane : BaseComponent {
		/// <summary>
		/// Keeps only the children named "plane". The slot view does the reverse and strips that
		/// child.
		/// </summary>
		public MainUI_PlanesPlane(GObject obj) : base(obj) {
			foreach (GObject child in comp.GetChildren()) {
				if (child.name != "plane") {
					comp.RemoveChild(child, true);
				}
			}
		}
	}

	/// <summary>
	/// 坦克
	/// </summary>
	public class MainUI_PlanesTank : BaseComponent {
		public GLabel tank { get; private set; }
		public GObject planeBorder { get; private set; }

		private GTextField num;
		private GLabel box;
		private GObject shadow;
		private GLabel tankExt;
		private GLabel tankLevel;

		private Controller tankState;

		private Transition animIncome;
		private Transition animMerge;
		
		private GGraph effect;
		private GGraph effectSpeed;
		private GGraph effectSpeedArr;

		private bool isSpeedEffectLoaded;
		/// <summary>
		/// Rest position of the tank image, recorded at construction. Used by every reset and as
		/// the move target.
		/// </summary>
		private Vector2 tankXY;
		/// <summary>
		/// Running tweens, so Dispose can kill them. Each tween removes itself when it completes.
		/// </summary>
		private List<GTweener> tweeners = new List<GTweener>();

		/// <summary>
		/// One-based slot id, matched against PlayerData.me.planeCount and planeIds.
		/// </summary>
		public int planeId;
		public PlayerTank playerTank;

		private Callback<MainUI_PlanesTank> onDragBegin;
		private Callback<MainUI_PlanesTank> onDragDone;
		private Callback<MainUI_PlanesTank> onDragMove;

		public MainUI_PlanesTank(GObject obj, int planeId, Callback<MainUI_PlanesTank> onDragBegin, Callback<MainUI_PlanesTank> onDragDone, Callback<MainUI_PlanesTank> onDragMove) : base(obj) {
			// Removes only the first child named "plane".
			foreach (GObject child in comp.GetChildren()) {
				if (child.name == "plane") {
					comp.RemoveChild(child, true);
					break;
				}
			}

			this.planeId = planeId;
			this.onDragBegin = onDragBegin;
			this.onDragDone = onDragDone;
			this.onDragMove = onDragMove;

			num = GetChild("num").asTextField;

			shadow = GetChild("shadow");
			shadow.visible = false;

			planeBorder = GetChild("planeBorder");
			planeBorder.visible = false;

			tankExt = GetChild("tankExt").asLabel;
			tankExt.visible = false;

			tank = GetChild("tank").asLabel;
			tankLevel = GetChild("tankLevel").asLabel;

			tankState = tank.GetController("state");

			tankXY = tank.xy;
			tank.draggable = true;
			tank.onDragStart.Set(onTankDragStart);
			tank.onDragEnd.Set(onTankDragEnd);
			tank.onDragMove.Set(onTankDragMove);

			box = GetChild("box").asLabel;
			box.visible = false;
			box.onClick.Set(Unbox);
			box.fairyBatching = false;

			tank.fairyBatching = false;

			animIncome = comp.GetTransition("income");
			animMerge = comp.GetTransition("merge");
			effect = GetChild("effect").asGraph;

			effectSpeed = GetChild("effectSpeed").asGraph;
			effectSpeedArr = GetChild("effectSpeedArr").asGraph;

			ShowPlayerTank();
			// Refreshes the speed-up effect's visibility once a second.
			doLoopBegin(1f, showSpeedEffect, null);
		}

		/// <summary>
		/// Slots beyond the player's plane count are hidden. Otherwise the slot reloads its tank
		/// from PlayerData and puts the image back at its rest position. A tank that is not Normal
		/// cannot be dragged and shows its box instead.
		/// </summary>
		public void ShowPlayerTank() {
			if (planeId > PlayerData.me.planeCount) {
				SetVisible(false);
				return;
			}
			SetVisible(true);
			tank.xy = tankXY;
			playerTank = PlayerData.me.GetTankByPlaneId(planeId);
			if (playerTank != null) {
				shadow.visible = true;
				bool isTankNormal = playerTank.state == TankState.Normal;
				this.tank.icon = HitBallUI.UI_ItemUrl(playerTank.tank.icon);
				this.tank.visible = isTankNormal;
				tankLevel.title = playerTank.tank.id + "";
				tankLevel.visible = isTankNormal;
				tankExt.icon = this.tank.icon;

				this.tank.draggable = isTankNormal;
				if (!isTankNormal) {
					showBox();
					return;
				}
			} else {
				shadow.visible = false;
				this.tank.icon = null;
				tankLevel.title = "";
				tankLevel.visible = false;
			}
		}

		/// <summary>
		/// With anim, the tank tweens home over 0.2 s and restores the shadow and level on arrival.
		/// The shadow and level are visible only when the slot has an icon.
		/// </summary>
		public void ResetPosition(bool anim = false) {
			if (anim) {
				GTweener tweener = tank.TweenMove(this.tankXY, 0.2f).SetEase(EaseType.Linear).OnComplete((tw) => { 
					onTweenDone(tw);
					shadow.visible = tank.icon != null;
					tankLevel.visible = shadow.visible;
				});
				tweeners.Add(tweener);
				return;
			}
			tank.xy = tankXY;
			shadow.visible = tank.icon != null;
			tankLevel.visible = shadow.visible;
		}

		public void DoIncome(ulong gold) {
			num.text = "+" + LargeNum.ToShortString(gold);
			animIncome.Play();
		}

		/// <summary>
		/// isNew marks the merge target. It plays the merge transition, runs the callback when it
		/// ends, and swaps in a birth effect. The dragged tank passes false and is just hidden.
		/// </summary>
		public void DoMerge(bool isNew, Callback callback = null) {
			if (isNew) {
				GameCtrl.PlayShortSound("Sound_tankAtBirth");
				animMerge.Play(() => {
					tankExt.visible = false;
					callback?.Invoke();
				});

				GameCtrl.inst.GetEffectPrefab("Effect_tankAtBirth", delegate (GameObject prefab) {
					GameObject effectObj = UnityEngine.Object.Instantiate(prefab);
					effectObj.transform.localPosition = new Vector3(0f, 0f, 1000f);
					effectObj.transform.localScale = Vector3.one * 80f;
					effect.SetPivot(0.5f, 0.5f);
					// Disposes the previous display object before wrapping the new effect, so only
					// the latest effect stays.
					effect.displayObject.Dispose();
					effect.SetNativeObject(new GoWrapper(effectObj));
				});
				return;
			}
			tank.visible = false;
			tankLevel.title = "";
			tankLevel.visible = false;
		}

		/// <summary>
		/// Maps tank2's rest position into this slot's space and tweens this slot's tank image
		/// there. The image stays at that spot until the next ShowPlayerTank or ResetPosition.
		/// </summary>
		public void DoMove(MainUI_PlanesTank tank2, Callback callback = null, float duration = 0.2f) {
			Vector2 pos = comp.GlobalToLocal(tank2.comp.LocalToGlobal(tank2.tankXY));
			GTweener tweener = tank.TweenMove(pos, duration).SetEase(EaseType.Linear).OnComplete((tw)=> {
				onTweenDone(tw);
				GameCtrl.PlayShortSound("Sound_changePlane");
				callback?.Invoke();
			});
			tweeners.Add(tweener);
		}

		/// <summary>
		/// Dragging a Normal tank hides its shadow and level and switches to state index 1 before
		/// it notifies the grid. Dragging a tank in any other state unboxes it instead.
		/// </summary>
		private void onTankDragStart() {
			if (playerTank == null) {
				return;
			}
			if (playerTank.state == TankState.Normal) {
				shadow.visible = false;
				tankLevel.visible = false;
				tankState.selectedIndex = 1;
				onDragBegin?.Invoke(this);
			} else {
				Unbox();
			}
		}

		/// <summary>
		/// Without a grid callback, the tank simply returns home.
		/// </summary>
		private void onTankDragEnd() {
			if (playerTank == null) {
				return;
			}
			tankState.selectedIndex = 0;
			if (onDragDone != null) {
				onDragDone(this);
			} else {
				ResetPosition(true);
			}
		}

		private void onTankDragMove() {
			if (playerTank == null) {
				return;
			}
			onDragMove?.Invoke(this);
		}

		/// <summary>
		/// GoldBoxed uses the first box image and other boxed states use the second. The drop-in
		/// effect plays only when a Boxed tank still has its full unlock time, which means it has
		/// just been added.
		/// </summary>
		private void showBox() {
			box.visible = false;
			if (playerTank == null) {
				return;
			}
			if (playerTank.state == TankState.Normal) {
				return;
			}
			box.icon = HitBallUI.UI_ItemUrl((playerTank.state == TankState.GoldBoxed) ? "tank_box_01" : "tank_box_02");
			box.visible = true;
			tank.visible = false;
			if (playerTank.state == TankState.Boxed && playerTank.unlockSeconds == DataConfig.TANK_UNBOX_SECONDS) {
				doGiftEffect();
			}
		}

		/// <summary>
		/// Starts the box at the y of the screen's top edge in local space and drops it back to its
		/// place in 0.4 s. A smoke effect follows after the same delay.
		/// </summary>
		private void doGiftEffect() {
			float posY = box.y;

			Vector2 pos = box.parent.GlobalToLocal(GRoot.inst.LocalToGlobal(Vector2.zero));
			box.y = pos.y;

			GTweener tw = box.TweenMoveY(posY, 0.4f).OnComplete(onTweenDone);
			tweeners.Add(tw);
			box.InvalidateBatchingState();

			doOnce(0.4f, delegate (object o) {
				GameCtrl.inst.GetEffectPrefab("Effect_boxSmoke", delegate (GameObject prefab) {
					GameObject effectObj = UnityEngine.Object.Instantiate(prefab);
					effectObj.transform.localPosition = new Vector3(0f, 0f, 1000f);
					effectObj.transform.localScale = Vector3.one * 120f;
					effect.SetPivot(0.5f, 0.8f);
					effect.displayObject.Dispose();
					effect.SetNativeObject(new GoWrapper(effectObj));
				});
			}, null);
		}

		/// <summary>
		/// Updates PlayerData first, then shows the tank, which scales from zero to full size over
		/// 0.3 s.
		/// </summary>
		public void Unbox() {
			if (playerTank == null) {
				return;
			}
			if (playerTank.state == TankState.Normal) {
				return;
			}
			PlayerData.me.UnboxTank(planeId);
			box.visible = false;
			tank.icon = HitBallUI.UI_ItemUrl(playerTank.tank.icon);
			tank.visible = true;
			tankLevel.title = playerTank.tank.id + "";
			tankLevel.visible = true;
			tankExt.icon = tank.icon;
			tank.draggable = true;
			tank.scale = Vector2.zero;
			GTweener tw = tank.TweenScale(Vector2.one, 0.3f).OnComplete(onTweenDone);
			tweeners.Add(tw);
			GameCtrl.PlayShortSound("Sound_diamondUp");
			GameCtrl.inst.GetEffectPrefab("Effect_tankAtBirth", delegate (GameObject prefab) {
				GameObject effectObj = UnityEngine.Object.Instantiate(prefab);
				effectObj.transform.localPosition = new Vector3(0f, 0f, 1000f);
				effectObj.transform.localScale = Vector3.one * 80f;
				effect.SetPivot(0.5f, 0.5f);
				effect.displayObject.Dispose();
				effect.SetNativeObject(new GoWrapper(effectObj));
			});
		}

		/// <summary>
		/// Upgrades only a Normal tank whose id is below newTankId. The data change waits 0.5 s so
		/// the effect plays first.
		/// </summary>
		public void FreeUp(int newTankId) {
			if (playerTank == null) {
				return;
			}
			if (playerTank.state != TankState.Normal) {
				return;
			}
			if (playerTank.tankId >= newTankId) {
				return;
			}
			GameCtrl.PlayShortSound("Sound_tankAtBirth");
			GameCtrl.inst.GetEffectPrefab("Effect_tankAtBirth", delegate (GameObject prefab) {
				GameObject effectObj = UnityEngine.Object.Instantiate(prefab);
				effectObj.transform.localPosition = new Vector3(0f, 0f, 1000f);
				effectObj.transform.localScale = Vector3.one * 80f;
				effect.SetPivot(0.5f, 0.5f);
				effect.displayObject.Dispose();
				effect.SetNativeObject(new GoWrapper(effectObj));
			});

			doOnce(0.5f, delegate (object o) {
				PlayerData.me.FreeUpTank(playerTank, newTankId);
			}, null);
		}

		/// <summary>
		/// 加载爆炮特效
		/// </summary>
		private void loadSpeedEffect() {
			// The flag is set before the async loads, so repeated ticks do not request the prefabs
			// again.
			if (isSpeedEffectLoaded) {
				return;
			}
			isSpeedEffectLoaded = true;
			GameCtrl.inst.GetEffectPrefab("Effect_SpeedUp", delegate (GameObject prefab) {
				GameObject effectObj = UnityEngine.Object.Instantiate(prefab);
				effectObj.transform.localPosition = new Vector3(0f, 0f, 500f);
				effectObj.transform.localScale = Vector3.one * 100f;
				effectSpeed.SetPivot(0.5f, 0.5f);
				effectSpeed.displayObject.Dispose();
				effectSpeed.SetNativeObject(new GoWrapper(effectObj));
			});
			GameCtrl.inst.GetEffectPrefab("Effect_SpeedUpGold", delegate (GameObject prefab) {
				GameObject effectObj = UnityEngine.Object.Instantiate(prefab);
				effectObj.transform.localPosition = new Vector3(0f, 0f, 500f);
				effectObj.transform.localScale = Vector3.one * 100f;
				effectSpeedArr.SetPivot(0.5f, 0.5f);
				effectSpeedArr.displayObject.Dispose();
				effectSpeedArr.SetNativeObject(new GoWrapper(effectObj));
			});
		}

		/// <summary>
		/// Both speed effects show only while the buff is active and the slot has a visible tank.
		/// </summary>
		private void showSpeedEffect(object o = null) {
			loadSpeedEffect();
			effectSpeed.visible = ItemBuffZengYi.inst.actived && playerTank != null && tank.visible;
			effectSpeedArr.visible = effectSpeed.visible;
		}

		private void onTweenDone(GTweener tw) {
			tweeners.Remove(tw);
		}

		private void killAllTweeners() {
			foreach (GTweener tweener in tweeners) {
				tweener.Kill();
			}
			tweeners.Clear();
		}

		public override void Dispose() {
			killAllTweeners();
			base.Dispose();
		}
	}
}
