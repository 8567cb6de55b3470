/*
 * Shows the cash task list and lets the player jump to a task, claim its reward, or claim it after
 * watching an ad. On open, it drops claimed tasks and orders the rest. Up to three in-progress
 * tasks come first, then finished ones, then the remainder. The clicked task is kept in
 * dealingTask so that both the direct claim and the ad callback act on it through doGet.
 */
using DG.Tweening;
using FairyGUI;
using System.Collections.Generic;
using UnityEngine;


namespace HitBall
{
    public class HongbaoTaskWin : BaseWindow
    {
        /// <summary>
        /// The most tasks shown in the top in-progress group.
        /// </summary>
        const int TOP_DOING_COUIT = 3;

        AD_VideoButtion ad;

        GList list;

        CashTaskInfo dealingTask;

        List<CashTaskInfo> taskInfos = new List<CashTaskInfo>();

        public HongbaoTaskWin()
        {
            createUI_TopTop("HitBall", "HongbaoTaskWinUI", onUIComlete);
        }

        public void onUIComlete()
        {
            // The ad button's completion goes to onAdPlayed, which claims dealingTask.
            ad = AddComp(new AD_VideoButtion(null, "add_vice_mfzs", onAdPlayed));
            ad.AutoRefresh();
            GetChild("hb").visible = !GameCtrl.isOverSeaVersion;
            GetChild("win/btnClose").onClick.Set(Close);
            list = GetChild("list").asList;
            list.SetVirtual();
            list.itemRenderer += itemRender;

            // Task progress is refreshed before sorting so that states and amounts are current.
            PlayerCashTask.inst.RefreshTaskAmount();
            var todoInfos = new List<CashTaskInfo>();
            var doingInfos = new List<CashTaskInfo>();
            var doneInfos = new List<CashTaskInfo>();
            for (int i = 0; i < PlayerCashTask.inst.taskInfos.Count; i++)
            {
                CashTaskInfo info = PlayerCashTask.inst.taskInfos[i];
                if (info.state == CashTaskState.GotReward)
                    continue;
                // In test mode, tasks listed in GameTest.doneCashTaskIds have their progress set
                // to the target amount.
                if (GameCtrl.isTestEnabled)
                {
                    if (GameTest.doneCashTaskIds.Contains(info.task.task_id))
                    {
                        info.amount = info.task.amount;
                    }
                }
                // DoingTop tasks beyond the first three fall into the to-do group.
                if (info.state == CashTaskState.Done)
                    doneInfos.Add(info);
                else if (info.state == CashTaskState.DoingTop && doingInfos.Count < TOP_DOING_COUIT)
                    doingInfos.Add(info);
                else
                    todoInfos.Add(info);
            }
            // Empty places in the top group are filled from the front of the to-do group. For
            // example, one DoingTop task and five to-do tasks move two to-do tasks up, leaving
            // three in each group.
            if (doingInfos.Count < TOP_DOING_COUIT)
            {
                int minCount = Mathf.Min(TOP_DOING_COUIT - doingInfos.Count, todoInfos.Count);
                doingInfos.AddRange(todoInfos.GetRange(0, minCount));
                todoInfos.RemoveRange(0, minCount);
            }
            taskInfos.Clear();
            taskInfos.AddRange(doingInfos);
            taskInfos.AddRange(doneInfos);
            taskInfos.AddRange(todoInfos);

            list.numItems = taskInfos.Count;
        }

        void itemRender(int index, GObject item)
        {
            CashTaskInfo data = taskInfos[index];
            GetChild(item, "taskId").text = GameCtrl.isTestEnabled ? data.task.task_id.ToString() : "";
            GObject txtDesc = GetChild(item, "desc");
            GProgressBar prog = GetChild(item, "prog").asProgress;
            GObject btnGo = GetChild(item, "btnGo");
            GObject btnGet = GetChild(item, "btnGet");
            GObject btnGetAd = GetChild(item, "btnGetAd");
            Controller ctrlState = item.asCom.GetController("state");

            txtDesc.text = data.task.desc;
            prog.max = data.task.amount;
            prog.value = data.amount;
            // State 0 means unfinished. A finished task shows state 2 if it is claimed through an
            // ad, otherwise state 1.
            ctrlState.selectedIndex = data.amount < data.task.amount ? 0 : (data.task.ad_get ? 2 : 1);

            // Each button carries its task so the handler can find it. onClick.Set replaces any
            // earlier handler, because the virtual list reuses rows.
            btnGo.data = data;
            btnGo.onClick.Set(onClickGo);
            btnGet.data = data;
            btnGet.onClick.Set(onClickGet);
            btnGetAd.data = data;
            btnGetAd.onClick.Set(onClickGetAd);
        }

        /// <summary>
        /// Reads the reward before GetReward and removal. Resetting numItems re-renders the list
        /// without the claimed task.
        /// </summary>
        void doGet()
        {
            HongbaoTaskCashWin.Show(dealingTask.task.reward_cash);

            PlayerCashTask.inst.GetReward(dealingTask);

            taskInfos.Remove(dealingTask);
            list.numItems = taskInfos.Count;
        }

        void onClickGo(EventContext context)
        {
            dealingTask = ((context.sender as GObject).data as CashTaskInfo);
            // The window closes before the destination opens. An unknown judge_type just closes
            // it.
            Close();

            switch (dealingTask.task.judge_type)
            {
                case "sign":
                    new SignWin();
                    break;
                case "stage":
                    MainUI.inst.startGamesCashPoint.onClickStart();
                    break;
                case "stage_endless":
                    // Endless mode opens only if plays remain today. Otherwise nothing opens.
                    if (PlayerModeEndless.inst.GetTimesLeftToday() > 0)
                        MainUI.inst.startGamesCashPoint.onClickEndless();
                    break;
                case "stage_tz":
                    MainUI.inst.startGamesCashPoint.onClickTZ();
                    break;
                case "unlock_trip":
                    new LvChengWin(PlayerCashTask.inst.GetUnlockTripId(dealingTask));
                    break;
                case "unlock_ammo":
                    int unlockAmmoId = PlayerCashTask.inst.GetUnlockAmmoId(dealingTask);
                    new TanksWin(PlayerPaoDan.inst.GetInfo(unlockAmmoId));
                    break;
                case "choujiang":
                    if (GameCtrl.isChouJiangEnabled)
                    {
                        MainUI.inst.rightBtns.btnChoujiang.onClickMe();
                    }
                    break;
            }
        }

        void onClickGet(EventContext context)
        {
            dealingTask = ((context.sender as GObject).data as CashTaskInfo);
            doGet();
        }

        void onClickGetAd(EventContext context)
        {
            // Stored before the ad plays because onAdPlayed claims whatever dealingTask holds when
            // the ad ends.
            dealingTask = ((context.sender as GObject).data as CashTaskInfo);
            if (ad.isReady)
            {
                ad.onClickMe();
            }
            else
            {
                new TipFloatWin(GameStrings.Get("noAdVideo"));
            }
        }

        void onAdPlayed(bool isFinished)
        {
            if (isFinished)
            {
                doGet();
            }
            else
            {
                new TipFloatWin(GameStrings.Get("noAdVideo"));
            }
        }
    }
}
