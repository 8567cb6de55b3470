/*
 * Shows the lab selection window. When a lab task is already in progress, the constructor instead
 * marks the lab-activate guide done and opens LabTaskUI without building this window. Otherwise
 * the list gets three fixed items (hole effect, robot, waiting) and scrolls to a default lab. On
 * every scroll, showInfo maps the first visible index into lab.infos to set the name, the
 * description, currentId and the state page. Get task stores currentId as the doing id, closes and
 * opens LabTaskUI, while Use stores it as the using id and refreshes.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using RS;
using UnityEngine;

namespace HitBall
{
	public class LaboratoryWin : BaseWindow
	{
		public GButton btnActivate { get; private set; }
		PlayerLab lab = null;
		Controller state;
		GList list;
		GObject btnLeft;
		GObject btnRight;
		GTextField name;
		GTextField tip;
		int currentId = 0;

		/// <summary>
		/// Set only at the end of onUIComlete and cleared in doClose. It stays null when the
		/// constructor redirects to LabTaskUI.
		/// </summary>
		public static LaboratoryWin inst { get; private set; }

		public LaboratoryWin()
		{
			if (PlayerLab.inst.doingId > 0) {
                PlayerGuide.inst.SetGuideDone(PlayerGuide.GUIDE_MAIN_LAB_ACTIVATE);
                new LabTaskUI();
                return;
            }
			createUI("HitBall", "LaboratoryWinUI", new Callback(onUIComlete), true, false, false, null, null, false, false);

		}
        public void onUIComlete()
        {
            GetChild("win/btnClose").onClick.Set(doClose);
			lab = PlayerLab.inst;
			btnLeft = GetChild("btnLeft");
			btnRight = GetChild("btnRight");
            btnActivate = GetChild("btnGetTask").asButton;

			btnLeft.onClick.Set(onClickLeft);
			btnRight.onClick.Set(onClickRight);
			btnActivate.onClick.Set(onClickGetTask);
			GetChild("btnUse").onClick.Set(onClickUse);

			state = comp.GetController("state");
			list = GetChild("list").asList;
			name = GetChild("name").asTextField;
			tip = GetChild("tip").asTextField;

			name.text = "";
			tip.text = "";
			list.RemoveChildrenToPool();
			renderItemHole(list.AddItemFromPool());
            renderItemRobot(list.AddItemFromPool());
            renderItemWaiting(list.AddItemFromPool());

			// getDefaultId returns a 1-based lab id, which is turned into a list index. Id 3
			// scrolls to index 2 without animation, and an out-of-range result leaves the scroll
			// position alone.
			int index = getDefaultId() - 1;
			if (index >= 0 && index < DataConfig.LAB_COUNT) list.ScrollToView(index, false);

			// showInfo is registered for scrolling and also called once here, so the labels match
			// the initial position as well as every later scroll.
			list.scrollPane.onScroll.Add(showInfo);
			showInfo();

			inst = this;
            PlayerGuide.CheckNextGuide(PlayerGuide.GUIDE_MAIN_LAB_ACTIVATE);

        }
        void doClose()
        {
            inst = null;
			Close();
        }

		/// <summary>
		/// Picks a random locked lab first, then the last unlocked lab in lab.infos order. It falls
		/// back to 1 when lab.infos is empty.
		/// </summary>
		int getDefaultId()
		{
			List<int> locks = new List<int>();
			List<int> unlocks = new List<int>();
			foreach (var info in lab.infos)
			{
				if (info.isLocked) locks.Add(info.id);
				else unlocks.Add(info.id);
			}
			if (locks.Count > 0) return locks[UnityEngine.Random.Range(0, locks.Count)];
			if (unlocks.Count > 0) return unlocks[unlocks.Count - 1];
			return 1;
		}

		int getUsingId()
		{
			return lab.usingId;
		}

        void onClickRight()
        {
			// Arrows move one item from the first visible index, with animation. The bounds checks
			// stop at either end.
			int index = list.GetFirstChildInView();
			if (index + 1 < list.numItems) list.ScrollToView(index + 1, true);
        }

		void onClickLeft()
        {
			int index = list.GetFirstChildInView();
			if(index > 0) list.ScrollToView(index - 1, true);
        }

		void onClickGetTask()
		{
            // GUIDE_DONE is dispatched first. The doing id is then stored before the window closes
            // and LabTaskUI opens.
            EventManager.GetInstance.DispatchEvent("GUIDE_DONE", null);
			lab.SetDoingId(currentId);
            doClose();
			new LabTaskUI();
		}

		void onClickUse()
		{
			lab.SetUsingId(currentId);
			showInfo();
		}

		void showInfo()
		{
			int index = list.GetFirstChildInView();
			btnLeft.visible = index > 0;
			// The condition is true while index is below lab.infos.Count, so the right arrow stays
			// visible up to the last lab and is hidden on the page after it.
			btnRight.visible = index + 1 < lab.infos.Count + 1;
			if (index >= 0 && index < lab.infos.Count)
			{
				var info = lab.infos[index];
				currentId = info.id;
				name.text = info.lab.name;
				tip.text = info.lab.desc;
				// Page 2 is for a locked lab, 1 for the lab in use and 0 for an unlocked lab not
				// in use.
				if (info.isLocked)
				{
					state.selectedIndex = 2;
				}
				else if (info.id == getUsingId())
				{
					state.selectedIndex = 1;
				}
				else
				{
					state.selectedIndex = 0;
				}
			}
			else
			{
				state.selectedIndex = 3; //展示页
                name.text = "";
				tip.text = "";
			}
		}

		void renderItem(int index, GObject item)
		{
			var icon = GetChild(item, "icon").asLoader;
			string url = null;
			if (index >= 0 && index < lab.infos.Count)
			{
				url = HitBallUI.UI_ItemUrl(lab.infos[index].lab.icon);
			}
			icon.icon = url;
		}

		void renderItemHole(GObject item)
		{
			GetChild(item, "icon").visible = false;
			GGraph show = GetChild(item, "show").asGraph;
			// The prefab arrives through a callback. The placeholder display object is disposed,
			// the wrapped model is put in its place, and only then is the graph made visible.
			GameCtrl.inst.GetBattleEffectPrefab("Effect_Skill_Hole", (GameObject prefab) =>
			{
				GameObject obj = GameObject.Instantiate(prefab);
				obj.transform.localPosition = new Vector3(0, 0, 200);
                obj.transform.localScale = Vector3.one * 40;
				show.SetPivot(.5f, .5f);
				show.displayObject.Dispose();
				show.SetNativeObject(new GoWrapper(obj));
				show.visible = true;
			});
		}

		void renderItemRobot(GObject item)
		{
			var robot = PlayerLab.inst.GetInfo(PlayerLab.ID_ROBOT);
			// Shows the RobotChild model while the robot lab is absent or locked. Otherwise it
			// shows the Robot_home model with the graph's color set to black.
			if (robot == null || robot.isLocked)
			{
				renderItemRobotChild(item);
            }
			else
			{
				GetChild(item, "icon").visible = false;
				GGraph show = GetChild(item, "show").asGraph;
				GameCtrl.inst.GetEffectPrefab("Robot_home", (GameObject prefab) =>
				{
					GameObject obj = GameObject.Instantiate(prefab);
                    obj.transform.localPosition = new Vector3(0,50,200);
					obj.transform.localScale = Vector3.one * 200;
                    obj.transform.localRotation = Quaternion.identity;
					show.SetPivot(.5f, .5f);
					show.displayObject.Dispose();
					show.SetNativeObject(new GoWrapper(obj));
					show.color = Color.black;
                });
			}
		}

		void renderItemRobotChild(GObject item)
		{
			GetChild(item, "icon").visible = false;
			GGraph show = GetChild(item, "show").asGraph;
			GameCtrl.inst.GetEffectPrefab("RobotChild_idle", (GameObject prefab) =>
			{
				GameObject obj = GameObject.Instantiate(prefab);
				obj.transform.localPosition = new Vector3(20, 0, 200);
				obj.transform.localScale = Vector3.one * 80;
                obj.transform.localRotation = Quaternion.identity;
				show.SetPivot(.5f, .5f);
				show.displayObject.Dispose();
				show.SetNativeObject(new GoWrapper(obj));
			});
		}

		/// <summary>
		/// Unlike the other items, this one keeps its static icon and hides the show graph.
		/// </summary>
		void renderItemWaiting(GObject item)
		{
			GetChild(item, "icon").visible = true;
			GetChild(item, "show").visible = false;
		}
	}
}
