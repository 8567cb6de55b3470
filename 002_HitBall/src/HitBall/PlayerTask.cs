/*
 * Tracks progress on a fixed list of challenge tasks, keeping an amount and a State per key and
 * saving both to GameData under "task_" and "taskState_" keys on every change. Start creates the
 * static doing instance and resets it with Init, while Restore reloads saved values, and every
 * static entry point does nothing while doing is null. AddAmount and its variants add or recompute
 * a value, mark the task DONE once it reaches the configured target, and cap it there. GetAward
 * then pays out a DONE task.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;

namespace HitBall
{
    /// <summary>
    ///   记录玩家 挑战任务数分
    /// </summary>
    public class PlayerTask
    {
        /// <summary>
        /// Null until Start or Restore, and null again after Finish.
        /// </summary>
        public static PlayerTask doing { get; private set; }

        /// <summary>
        /// SetAmount(key, 0) runs while the loaded state is still in place, so a DONE task stays
        /// DONE there. The next line then forces every state back to DOING and saves it.
        /// </summary>
        public void Init()
        {
            infos.Clear();
            foreach (var key in keys)
            {
                SetAmount(key, 0);
                states[key] = State.DOING;
                GameData.SetString(stateKey(key), states[key].ToString());
            }
            // 初始化 获取用户等级
            SetAmount(USER_LEVEL, PlayerData.me.level);
            // 由于任务配解锁炮弹与解锁jeep是同一个任务，根据玩家数据初始化
            SetAmount(AMMO_TANDEM, PlayerPaoDan.inst.GetInfo(PlayerPaoDan.ID_TANDEM).isLocked ? 0 : 1);
            // These keys, like USER_LEVEL and AMMO_TANDEM above, mirror current player data rather
            // than counting events, so they can become DONE during Init. Lock checks give 1 when
            // unlocked and 0 when locked.
            SetAmount(TANK_LEVEL, PlayerData.me.unlockTankId);
            SetAmount(LVCHENG_COASTAL_ISLAND, PlayerLvCheng.inst.GetInfo(PlayerLvCheng.ID_COASTAL_ISLAND).isLocked ? 0 : 1);
        }

        /// <summary>
        /// Null, empty or unknown keys read as 0. GetState likewise reports DOING for them.
        /// </summary>
        public ulong GetAmount(string key)
        {
            if (string.IsNullOrEmpty(key) || !infos.ContainsKey(key))
                return 0;
            return infos[key];
        }
        public State GetState(string key)
        {
            if (string.IsNullOrEmpty(key) || !states.ContainsKey(key))
                return State.DOING;
            return states[key];
        }

        void SetAmount(string key, long val)
        {
            SetAmount(key, (ulong)val);
        }

        /// <summary>
        /// State only moves forward here. A DOING task becomes DONE once val reaches the configured
        /// amount, e.g. target 10 and val 10 gives DONE, while DONE and GOT_AWARD are kept whatever
        /// val is.
        /// </summary>
        void SetAmount(string key, ulong val)
        {
            if (string.IsNullOrEmpty(key))
                return;
            var state = GetState(key);
            if (state == State.DOING)
            {
                var taskInfo = DataConfig.GetLabTask(key);
                if (taskInfo != null && taskInfo.amount <= val)
                    state = State.DONE;
            }
            infos[key] = val;
            states[key] = state;
            GameData.SetString(dataKey(key), val.ToString());
            GameData.SetString(stateKey(key), state.ToString());
        }
        
        public const string CHALLENGE = "finishChallenge";
        public const string BREAK_GLASS = "breakGlass";
        public const string WOOD = "shootWood";
        public const string WALL = "shootWall";
        public const string BOMB_TNT = "bombTNT";
        public const string AMMO_TANDEM = "unlockTandem";
        public const string TANK_LEVEL = "unlockTankLevel";
        public const string LVCHENG_COASTAL_ISLAND = "unlockCoastalIsland";
        public const string SIGN_IN = "finishSignIn";
        public const string GET_DIAMONDS = "getDiamonds";
        public const string GET_GOLDS = "getGolds";
        public const string USE_HOLE = "useHole";
        public const string GULI_PERFECT = "finishGuliPerfect";
        public const string GULI_EXCELLENT = "finishGuliExcellent";
        public const string GULI_SKILLED = "finishGuliSkilled";
        public const string GULI_WONDERFUL = "finishGuliWonderful";
        public const string GULI_GOOD = "finishGuliGood";
        public const string USER_LEVEL = "getUserLevel";
        public const string WHEEL = "finishWheel";
        public const string OFFLINE_INCOME = "getOfflineIncome";
        
        public static string[] keys = new string[] {
            CHALLENGE,
            BREAK_GLASS,
            WOOD,
            WALL,
            BOMB_TNT,
            AMMO_TANDEM,
            TANK_LEVEL,
            LVCHENG_COASTAL_ISLAND,
            SIGN_IN,
            GET_DIAMONDS,
            GET_GOLDS,
            USE_HOLE,
            GULI_PERFECT,
            GULI_EXCELLENT,
            GULI_SKILLED,
            GULI_WONDERFUL,
            GULI_GOOD,
            USER_LEVEL,
            WHEEL,
            OFFLINE_INCOME
        };

        public enum State
        {
            // 任务刚领取的状态
            DOING,
            // 任务已经完成的状态
            DONE,
            // 任务已经完成并且领取了奖励的状态
            GOT_AWARD
        }
        Dictionary<string, ulong> infos = new Dictionary<string, ulong>();
        Dictionary<string, State> states = new Dictionary<string, State>();

        string dataKey(string key)
        {
            return "task_" + key;
        }

        string stateKey(string key)
        {
            return "taskState_" + key;
        }

        /// <summary>
        /// Private, so instances come only from Start and Restore. It loads saved values
        /// immediately.
        /// </summary>
        PlayerTask()
        {
            readData();
        }

        void readData()
        {
            foreach (var key in keys)
            {
                string strData = GameData.GetString(dataKey(key), "0");
                ulong amount = 0;
                // A missing or unparsable amount leaves 0. An empty or unknown state string leaves
                // DOING, the default that TryParse writes on failure.
                ulong.TryParse(strData, out amount);
                infos[key] = amount;
                string strState = GameData.GetString(stateKey(key), "");
                State state = State.DOING;
                System.Enum.TryParse<State>(strState, out state);
                states[key] = state;
            }
        }
       
        /// <summary>
        /// Unlike Restore, this goes through Init, which wipes every saved amount and state.
        /// </summary>
        public static void Start()
        {
            doing = new PlayerTask();
            doing.Init();
        }

        public static void Finish()
        {
            doing = null;
        }

        // 重启恢复不要执行init
        public static void Restore()
        {
            doing = new PlayerTask();
        }

        public static void AddAmount(string key, long val = 1)
        {
            AddAmount_Big(key, (ulong)val);
        }

        // 为大数据宣告专用接口
        public static void AddAmount_Big(string key, ulong val = 1)
        {
            if (doing == null)
                return;
            if (string.IsNullOrEmpty(key))
                return;
            // The four keys that mirror player data ignore val and are recomputed from that data.
            // Other keys add val to the stored amount, and dealAmount then caps the result at the
            // target.
            if (key == USER_LEVEL)
            {
                doing.SetAmount(USER_LEVEL, PlayerData.me.level);
            }
            else if (key == TANK_LEVEL)
            {
                doing.SetAmount(TANK_LEVEL, PlayerData.me.unlockTankId);
            }
            else if (key == AMMO_TANDEM)
            {
                doing.SetAmount(AMMO_TANDEM, PlayerPaoDan.inst.GetInfo(PlayerPaoDan.ID_TANDEM).isLocked ? 0 : 1);
            }
            else if (key == LVCHENG_COASTAL_ISLAND)
            {
                doing.SetAmount(LVCHENG_COASTAL_ISLAND, PlayerLvCheng.inst.GetInfo(PlayerLvCheng.ID_COASTAL_ISLAND).isLocked ? 0 : 1);
            }
            else
            {
                doing.SetAmount(key, doing.GetAmount(key) + val);
            }             
            dealAmount(key);
        }

        /// <summary>
        /// Only GET_GOLDS is counted from a LargeNum. A value below the target (per LitterThan) is
        /// parsed from its string and added, while any larger value sets the amount straight to the
        /// target. Other keys only go through dealAmount.
        /// </summary>
        public static void AddAmount_Big(string key, LargeNum val)
        {
            if (doing == null)
                return;
            if (string.IsNullOrEmpty(key))
                return;
            if (key == GET_GOLDS)
            {
                DOLabTask taskInfo = DataConfig.GetLabTask(key);

                if (val.LitterThan(taskInfo.amount))
                {
                    ulong addval = ulong.Parse(val.ToString());
                    doing.SetAmount(key, doing.GetAmount(key) + addval);
                }
                else
                {
                    doing.SetAmount(key, taskInfo.amount);
                }
            }
            dealAmount(key);
        }

        // 由于AMMO_TANDEM和TANK_LEVEL的数值判断不同于其他
        static void dealAmount(string key)
        {
            if (doing == null)
                return;
            if (string.IsNullOrEmpty(key))
                return;

            // Caps the amount at the configured target, e.g. target 5 and amount 7 saves 5.
            DOLabTask taskInfo = DataConfig.GetLabTask(key);
            if (doing.GetAmount(key) > taskInfo.amount)
                doing.SetAmount(key, taskInfo.amount);
        }

        /// <summary>
        /// Pays out only from DONE: energy bottles from the task's award, plus a cash-point window
        /// when that feature is enabled and cash_point is positive. The state moves to GOT_AWARD
        /// even when no config entry is found, so a second call pays nothing.
        /// </summary>
        public static void GetAward(string key)
        {
            if (doing == null)
                return;
            if (!doing.states.ContainsKey(key))
                return;
            if (doing.states[key] != State.DONE)
                return;
            DOLabTask taskInfo = DataConfig.GetLabTask(key);
            if (taskInfo != null)
            {
                PlayerLab.inst.energyBottles += taskInfo.award;
                if (PlayerCashPoint.isEnabled && taskInfo.cash_point > 0)
                {
                    new HongbaoLabTaskWin(taskInfo.cash_point);
                }
            }
            doing.states[key] = State.GOT_AWARD;
            GameData.SetString(doing.stateKey(key), doing.states[key].ToString());
        }
    }

}
