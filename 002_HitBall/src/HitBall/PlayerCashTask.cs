/*
 * Tracks cash tasks. Counters for player actions live in a JSON stats object, while level,
 * unlocked tank, finished chapter and endless score are read from other singletons on demand. Each
 * CashTaskInfo pairs a configured task with its progress, or -1 once the reward is taken, and its
 * state follows from that number. Load rebuilds the list from saved reward flags and DataConfig.
 * The Do methods bump counters and save, RefreshTaskAmount recomputes progress, and GetReward pays
 * a finished task through PlayerCashPoint and marks it taken.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

namespace HitBall
{
    public enum CashTaskState { Doing, DoingTop, Done, GotReward }

    public class CashTaskInfo : IComparable<CashTaskInfo>
    {
        public DOCashTask task;
        public int amount; // -1:已领取
        /// <summary>
        /// Checked in order: -1 means taken; reaching task.amount is Done; reaching amount_top is
        /// DoingTop. With amount 10 and top 8, progress 9 gives DoingTop.
        /// </summary>
        public CashTaskState state {
            get {
                if (amount < 0) return CashTaskState.GotReward;
                if (amount >= task.amount) return CashTaskState.Done;
                if (amount >= task.amount_top) return CashTaskState.DoingTop;
                return CashTaskState.Doing;
            }
        }

        /// <summary>
        /// Compares by task id, so Sort puts taskInfos in id order.
        /// </summary>
        public int CompareTo(CashTaskInfo other)
        {
            if (task.id < other.task.id) return -1;
            if (task.id > other.task.id) return 1;
            return 0;
        }
    }

    public class PlayerCashTask
    {
        /// <summary>
        /// Saved as a list of reward-taken flags, where index i-1 stands for task id i.
        /// </summary>
        [Serializable]
        private class CashTaskGotsData
        {
            public bool[] gots;
        }
        /// <summary>
        /// JsonUtility stores only the public fields, so the counters persist while the properties
        /// read current values from PlayerData and PlayerModeEndless each time.
        /// </summary>
        [Serializable]
        private class CashTaskStatsData
        {
            public int unlock_tank
            {
                get{
                    return PlayerData.me.unlockTankId;
                }
            }
            public int user_level
            {
                get{
                    return PlayerData.me.level;
                }
            }
            public int sign;
            public int airdrop;
            public int stage
            {
                get{
                    return PlayerData.me.finishChapter;
                }
            }
            public int stage_endless
            {
                get{
                    return PlayerModeEndless.inst.chapterScore;
                }
            }
            public int stage_tz;
            public int buffer_zengyi;
            public int choujiang;
            public int skill_hole;

            /// <summary>
            /// Maps a judge_type to its progress value; "unlock_trip" reads the same chapter value
            /// as "stage", and unknown types give 0.
            /// </summary>
            public int getAmount(string judgeType)
            {
                switch (judgeType)
                {
                    case "unlock_tank": return unlock_tank;
                    case "user_level": return user_level;
                    case "sign": return sign;
                    case "airdrop": return airdrop;
                    case "unlock_trip": return stage;
                    case "stage": return stage;
                    case "stage_endless": return stage_endless;
                    case "stage_tz": return stage_tz;
                    case "buffer_zengyi": return buffer_zengyi;
                    case "choujiang": return choujiang;
                    case "skill_hole": return skill_hole;
                }
                return 0;
            }
        }

        private CashTaskStatsData stats;

        #region static PlayerCashTask inst;
        private static PlayerCashTask _inst;
        public static PlayerCashTask inst {
            get {
                if (_inst == null)
                {
                    _inst = new PlayerCashTask();
                    _inst.Load();
                }
                return _inst;
            }
        }
        #endregion
        /// <summary>
        /// Each Do method adds one to a counter and saves at once, but does not touch taskInfos
        /// progress; RefreshTaskAmount does that.
        /// </summary>
        public void DoSign() {
            stats.sign++;
            Save();
        }
        public void DoAirDrop() {
            stats.airdrop++;
            Save();
        }
        public void DoStageTZ()
        {
            stats.stage_tz++;
            Save();
        }
        public void DoBufferZengyi()
        {
            stats.buffer_zengyi++;
            Save();
        }
        public void DoChoujiang()
        {
            stats.choujiang++;
            Save();
        }
        public void DoSkillHole()
        {
            stats.skill_hole++;
            Save();
        }

        private void Load() {
            // A missing entry parses from "{}", which leaves every counter at 0 and gots null.
            stats = JsonUtility.FromJson<CashTaskStatsData>(GameData.GetString("cash_task_stats", "{}"));

            CashTaskGotsData gotsData = JsonUtility.FromJson<CashTaskGotsData>(GameData.GetString("cash_task_records", "{}"));
            Dictionary<int, CashTaskInfo> dictTasks = new Dictionary<int, CashTaskInfo>();
            if (gotsData.gots != null) {
                // Flag i-1 applies to config task i, and the entry is keyed by that task's
                // task_id.
                for (int i=1; i<=gotsData.gots.Length; i++) {
                    CashTaskInfo taskInfo = new CashTaskInfo();
                    taskInfo.task = DataConfig.GetCashTask(i);
                    setTaskAmount(taskInfo, gotsData.gots[i-1]);
                    dictTasks.Add(taskInfo.task.task_id, taskInfo);
                }
            }

            // Adds each configured id that the saved flags do not cover, with progress 0 until
            // RefreshTaskAmount fills it in.
            for (int i = 1; i <= DataConfig.cashTasks.Count; i++)
            {
                if (!dictTasks.ContainsKey(i)) {
                    CashTaskInfo taskInfo = new CashTaskInfo();
                    taskInfo.task = DataConfig.GetCashTask(i);
                    taskInfo.amount = 0;
                    dictTasks.Add(taskInfo.task.task_id, taskInfo);
                }
            }

            taskInfos.Clear();
            taskInfos.AddRange(dictTasks.Values);
            taskInfos.Sort();
        }
        public void Save()
        {
            List<bool> gots = new List<bool>();
            // Walks ids 1 to Count, so the flag order matches what Load reads back.
            for (int i=1; i<=taskInfos.Count; i++) {
                gots.Add(getTaskInfo(i).state == CashTaskState.GotReward);
            }
            CashTaskGotsData gotsData = new CashTaskGotsData();
            gotsData.gots = gots.ToArray();

            
            GameData.SetString("cash_task_records", JsonUtility.ToJson(gotsData));
            GameData.SetString("cash_task_stats", JsonUtility.ToJson(stats));
        }

        public List<CashTaskInfo> taskInfos = new List<CashTaskInfo>();

        /// <summary>
        /// With isGot the progress becomes -1, the taken marker; otherwise it is read from stats.
        /// </summary>
        private void setTaskAmount(CashTaskInfo taskInfo, bool isGot = false) {
            if (isGot) {
                taskInfo.amount = - 1;
                return;
            }
            taskInfo.amount = stats.getAmount(taskInfo.task.judge_type);
            // For "unlock_ammo" the progress is instead how many of three conditions the mapped
            // ammo has met (chapter, enough diamonds, tank level), from 0 to 3; an ammo that
            // DataConfig does not return gives 0.
            if (taskInfo.task.judge_type == "unlock_ammo") {
                int n = 0;
                DOPaoDan unlockAmmo = DataConfig.GetPaoDan(GetUnlockAmmoId(taskInfo));
                if (unlockAmmo != null)
                {
                    if (PlayerData.me.finishChapter >= unlockAmmo.unlock_need_chapter)
                    {
                        n++;
                    }
                    if (!PlayerData.me.diamond.LitterThan(unlockAmmo.unlock_need_diamond))
                    {
                        n++;
                    }
                    if (PlayerData.me.unlockTankId >= unlockAmmo.unlock_need_tankLevel)
                    {
                        n++;
                    }
                }
                taskInfo.amount = n;
            }
        }

        /// <summary>
        /// Task ids 16, 19 and 27 map to ammo 2, 3 and 4; any other id maps to 5.
        /// </summary>
        public int GetUnlockAmmoId(CashTaskInfo taskInfo) {
            if (taskInfo.task.task_id == 16) return 2;
            if (taskInfo.task.task_id == 19) return 3;
            if (taskInfo.task.task_id == 27) return 4;
            return 5;
        }
        /// <summary>
        /// Same pattern for trips: task ids 7, 15 and 17 give 2, 3 and 4, and any other id gives 5.
        /// </summary>
        public int GetUnlockTripId(CashTaskInfo taskInfo)
        {
            if (taskInfo.task.task_id == 7) return 2;
            if (taskInfo.task.task_id == 15) return 3;
            if (taskInfo.task.task_id == 17) return 4;
            return 5;
        }

        /// <summary>
        /// Returns null when no task has that id.
        /// </summary>
        public CashTaskInfo getTaskInfo(int taskId) {
            return taskInfos.Find((CashTaskInfo t) => { return t.task.task_id == taskId; });
        }

        public void GetReward(CashTaskInfo taskInfo){
            // Only a Done task pays; null, taken or unfinished tasks are ignored, so a second call
            // after payment does nothing.
            if (taskInfo == null || taskInfo.state != CashTaskState.Done) return;
            PlayerCashPoint.inst.AddCashByTask(taskInfo.task.reward_cash);
            setTaskAmount(taskInfo, true);
            Save();
        }

        public void RefreshTaskAmount() {
            foreach (CashTaskInfo taskInfo in taskInfos) {
                // Keeps taken tasks at -1 and recomputes the rest; it does not save, because only
                // the taken flags are stored.
                setTaskAmount(taskInfo, taskInfo.state == CashTaskState.GotReward);
            }
        }
    }
}
