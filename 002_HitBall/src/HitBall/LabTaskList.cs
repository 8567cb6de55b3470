/*
 * Renders the lab task list and a free energy bottle ad button. getTaskInfos turns each key in
 * PlayerTask.keys into a TaskInfo row with its state, count, progress text and ratio, and orders
 * the rows. The virtual list draws those rows by index through renderItem. Claiming a task or
 * finishing the ad dispatches LAB_TASK_GET_AWARD with the icon to animate from. A claim also
 * rebuilds the rows, while PLAYER_INFO_UPDATED only redraws the rows already cached.
 */
using System;
using System.Collections.Generic;
using FairyGUI;
using RS;
using UnityEngine;

namespace HitBall
{
	/// <summary>
	/// Lab task list. Tasks are grouped as claimable (DONE), in progress (DOING), then all others,
	/// and each group is sorted by progress, highest first.
	/// </summary>
	public class LabTaskList : BaseComponent
	{
        AD_VideoButtion ad = null;
        GButton btnPlay;
		GTextField freeTimeLeft;
        GList list;
        class TaskInfo
        {
			/// <summary>
            /// 任务
            /// </summary>
            public DOLabTask task;
			/// <summary>
			/// 任务状态
			/// </summary>
            public PlayerTask.State state;
			/// <summary>
            /// 已完成数
            /// </summary>
            public ulong amount;
			/// <summary>
			/// 进度文本
			/// </summary>
            public string progText;
			/// <summary>
            /// 进度条进度，0~1
            /// </summary>
            public double progress;
        }
        /// <summary>
        /// The index order here is the virtual list's order. renderItem reads it by index, so it
        /// has to be rebuilt before any refresh that should show new states.
        /// </summary>
        List<TaskInfo> infos = new List<TaskInfo>();

        public LabTaskList(GObject obj) : base(obj)
        {
			getTaskInfos();

            list = GetChild("taskList").asList;
            list.SetVirtual();
            list.itemRenderer = renderItem;
            // numItems is set only here. Later refreshes reuse this count.
            list.numItems = infos.Count;

			// Redraws from the cached infos without re-reading task states.
			AddEventListener("PLAYER_INFO_UPDATED", (o) => { list.RefreshVirtualList(); });

			btnPlay = GetChild("btnPlay").asButton;
			btnPlay.title = "x" + PlayerFreeEnergyBottle.NUM_EACH_TIME;

			freeTimeLeft = GetChild("freeTimeLeft").asTextField;

            ad = this.AddComp(new AD_VideoButtion(btnPlay, "mission_mfzs", onAdPlayed, onAdReady));
            ad.AutoRefresh();
		}

        /// <summary>
        /// Sorts in descending order, so a row at 0.8 comes before one at 0.3. List.Sort is not
        /// stable, so rows with equal progress keep no guaranteed order.
        /// </summary>
        int compareTaskInfo(TaskInfo x, TaskInfo y)
		{
			if (y.progress == x.progress) return 0;
			else if (y.progress < x.progress) return -1;
			else return 1;
		}

        void getTaskInfos()
        {
			var taskDones = new List<TaskInfo>();
			var taskDoings = new List<TaskInfo>();
			var taskGotAwards = new List<TaskInfo>();
            foreach (var key in PlayerTask.keys)
            {
                TaskInfo info = new TaskInfo();
                info.task = DataConfig.GetLabTask(key);
                info.state = PlayerTask.doing.GetState(info.task.key);
                info.amount = PlayerTask.doing.GetAmount(info.task.key);
				// Targets above 100000 use the short form on both sides. Smaller targets print raw
				// numbers, such as 40/100.
				if (info.task.amount > 100000) info.progText = LargeNum.ToShortString(info.amount) + "/" + LargeNum.ToShortString(info.task.amount);
                else info.progText = info.amount + "/" + info.task.amount;
				// Multiplying by 1.0 forces floating-point division, so 40 of 100 gives 0.4
				// instead of the integer result 0.
				info.progress = 1.0 * info.amount / info.task.amount;
				if (info.state == PlayerTask.State.DONE) taskDones.Add(info);
                else if (info.state == PlayerTask.State.DOING) taskDoings.Add(info);
				else taskGotAwards.Add(info);
            }
			taskDones.Sort(compareTaskInfo);
            taskDoings.Sort(compareTaskInfo);
            taskGotAwards.Sort(compareTaskInfo);
            infos.Clear();
			infos.AddRange(taskDones);
            infos.AddRange(taskDoings);
			infos.AddRange(taskGotAwards);
        }

        /// <summary>
        /// Returns the screen rectangle of the list's first child, so the list has to have at least
        /// one item rendered.
        /// </summary>
        public Rect getGuideArea()
        {
			Rect rect = new Rect();
            GObject child = list.GetChildAt(0);
            rect.position = child.parent.LocalToGlobal(child.xy);
            rect.size = child.size;
            return rect;
        }

        /// <summary>
        /// The button shows only when an ad is ready and free uses remain. For example, a count of
        /// 2 with TIMES_EVERY_DAY at 5 fills "freeEnergyBottleTimes" with 2 and 5. Otherwise the
        /// button is hidden and the text blanked.
        /// </summary>
        void onAdReady(bool isReady)
        {
			if (isReady) {
				int count = PlayerFreeEnergyBottle.inst.GetTimesInfo();
				if (count > 0) {
					freeTimeLeft.text = string.Format(GameStrings.Get("freeEnergyBottleTimes"), count, PlayerFreeEnergyBottle.TIMES_EVERY_DAY);
					btnPlay.visible = true;
					return;
				}
            }
            freeTimeLeft.text = "";
            btnPlay.visible = false;
		}

        void onAdPlayed(bool isFinished)
        {
            
            if (!isFinished){ 
                return;
            }
            // The button is hidden before DoGet, so it cannot be used again while the award event
            // is handled.
            btnPlay.visible = false;
            PlayerFreeEnergyBottle.inst.DoGet();
            EventManager.GetInstance.DispatchEvent("LAB_TASK_GET_AWARD", new LabTaskAwardInfo(GetChild(btnPlay, "title/icon"), ""));
        }

        void renderItem(int index, GObject item)
        {
            TaskInfo info = infos[index];
            GetChild(item, "desc").text = info.task.desc;
			GetChild(item, "award").text = "x" + info.task.award;
			GetChild(item, "awardCashPoint").text = "x" + LargeNum.ToShortString((ulong)info.task.cash_point);
			// Page 1 shows the cash point reward only when PlayerCashPoint is enabled and the task
			// has a positive cash_point.
			item.asCom.GetController("cashpoint").selectedIndex = PlayerCashPoint.isEnabled && info.task.cash_point > 0 ? 1 : 0;
            Controller ctrlState = item.asCom.GetController("state");

            // State controller pages: 0 for doing, with the progress bar and text; 1 for done,
            // with the claim button; 2 for every other state.
            if (info.state == PlayerTask.State.DOING)
            {
				ctrlState.selectedIndex = 0;
                GProgressBar prog = GetChild(item, "prog").asProgress;
                GetChild(item, "progName").asTextField.text = info.progText;
                // The 0..1 ratio is scaled to the bar's max, so 0.4 with a max of 100 gives 40.
                prog.value = info.progress * prog.max;
            }
            else if (info.state == PlayerTask.State.DONE)
            {
				ctrlState.selectedIndex = 1;
                var btn = GetChild(item, "btnGetAward").asButton;
                // Rows are recycled, so the button's data (award icon and task key) and its click
                // handler are assigned again on every render.
                btn.data = new LabTaskAwardInfo(GetChild(item, "award/icon"), info.task.key);
                btn.onClick.Set(onClickGet);
            }
            else
            {
				ctrlState.selectedIndex = 2;
            }
        }

        void onClickGet(EventContext context)
        {
            EventManager.GetInstance.DispatchEvent("LAB_TASK_GET_AWARD", ((GObject)context.sender).data);
			// After dispatching, the rows are rebuilt from PlayerTask and the visible items
			// redrawn.
			getTaskInfos();
			list.RefreshVirtualList();
        }
    }
}
