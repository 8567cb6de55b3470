/*
 * Keeps one player's progress in a lazily created singleton that is loaded from PlayerPrefs on
 * first access to me. It holds level, exp, gold and diamond, the tanks sitting on numbered plane
 * slots, and an overflow list of hidden tanks. Every mutator changes state and then dispatches
 * events through EventManager, and gains also feed PlayerTask counters. Tank operations keep the
 * slot dictionary and each tank's planeId in step, and pull hidden tanks into slots as they free
 * up. procTime100ms is the tick: it accrues 0.1 s of income on every tank, saves everything and
 * re-checks the two timed item buffs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

namespace HitBall
{
    public class PlayerData
    {
        /// <summary>
        /// Backing field for level. The setter replaces any value outside LEVEL_MIN..LEVEL_COUNT
        /// with LEVEL_MIN.
        /// </summary>
        private int _level = DataConfig.LEVEL_MIN; // 等级
        /// <summary>
        /// Changed in place by the gold methods below. Direct calls such as gold.Set dispatch no
        /// event.
        /// </summary>
        public LargeNum gold = new LargeNum(0); // 金币
        public LargeNum diamond = new LargeNum(0); // 钻石
        /// <summary>
        /// RefreshRates sets this to 1 plus the sum of the active income bonuses, and every write
        /// through rateShouYi refreshes each tank's income.
        /// </summary>
        private float _rateShouYi = 1.0f; // 收益加成
        /// <summary>
        /// RefreshRates writes 0 here on every call, which replaces the starting value of 1.
        /// </summary>
        private float _rateZengYi = 1.0f; // 暴击加成

        /// <summary>
        /// Keys are slot numbers in 1..planeCount. SetTank and MoveTank keep each tank's planeId
        /// equal to its key.
        /// </summary>
        public Dictionary<int, PlayerTank> tanks = new Dictionary<int, PlayerTank>(); // 飞机上方坦克, planeId -> tank
        /// <summary>
        /// Overflow tanks, all in GoldBoxed state. showTankHided moves them into free slots from
        /// the front of the list.
        /// </summary>
        public List<PlayerTank> hideTanks = new List<PlayerTank>(); // 隐藏坦克
        /// <summary>
        /// ReadPlayerTanks and SavePlayerTanks fill this for every id in 1..TANK_COUNT, and BuyTank
        /// increments it.
        /// </summary>
        private Dictionary<int, int> buyTankCounts = new Dictionary<int, int>(); // 购买各坦克的次数计数
        /// <summary>
        /// MergeTank writes this when a merge produces an id above unlockTankId.
        /// </summary>
        private int _usingTankId = 1; // 最高坦克

        /// <summary>
        /// -1 means unset. ClearUsingTankId_AD restores that value, and the field is persisted with
        /// the tanks.
        /// </summary>
        public int usingTankId_AD = -1;

        /// <summary>
        /// Only ever raised, and only when a tank with a higher id appears in Normal state on a
        /// slot.
        /// </summary>
        public int unlockTankId = 1; // 最高解锁坦克

        public bool isNewPlayerForHongbao = true;

        public int finishChapter;
        public int exp;
        private int _tankBuffShouYiLevel;
        private int _tankBuffPriceLevel;
        /// <summary>
        /// Gate for SaveOnlineTime. It becomes true on the first getLastOnlineTime call.
        /// </summary>
        public bool haveGetOnlineTimeOnStart;

        ///-------------------------------------------------------------------
        //// 静态管理接口
        private static PlayerData _me;
        /// <summary>
        /// Reading me forces creation and loading, so the second log line shows the loaded level.
        /// </summary>
        public static void Init()
        {
            Debug.Log(string.Format("PlayerData init..."));
            Debug.Log(string.Format("PlayerData init level {0}", PlayerData.me.level));
        }

        // 获取唯一实例
        public static PlayerData me
        {
            get
            {
                // _me is assigned before configs and saved data load, so any access to me made
                // during loading returns this same partly filled instance. Configs must load
                // before ReadAllPlayerData because the level setter reads DataConfig.GetLevel.
                if (_me == null)
                {
                    _me = new PlayerData();
                    DataConfig.LoadConfigs();
                    _me.ReadAllPlayerData();
                }
                return _me;
            }
        }

        /// <summary>
        /// The next access to me builds a new instance from PlayerPrefs.
        /// </summary>
        public static void Destroy()
        {
            _me = null;
        }

        ///--------------------------------------
        // 等级相关
        public int expNextLevel { get; private set; } // 升级所需经验
        public int level
        {
            get
            {
                return _level;
            }
            // A stored level above LEVEL_COUNT falls back to LEVEL_MIN rather than to the top
            // level. planeCount and expNextLevel come from the level's config row. PLAYER_LEVEL_UP
            // fires only when the level ends strictly higher than before.
            set
            {
                int oldLevel = _level;
                _level = value;
                if (_level < DataConfig.LEVEL_MIN || _level > DataConfig.LEVEL_COUNT)
                {
                    _level = DataConfig.LEVEL_MIN;
                }
                DOPlayerLevel levelCfg = DataConfig.GetLevel(_level);
                planeCount = levelCfg.max_plane;
                expNextLevel = levelCfg.level_up_exp;

                EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
                if (_level > oldLevel)
                {
                    EventManager.GetInstance.DispatchEvent("PLAYER_LEVEL_UP");
                }

                // Runs on every assignment, including loads and writes of the same level.
                PlayerTask.AddAmount("getUserLevel", 1);
            }
        }

        ///---------------------------------------
        // 资源相关
        public void SetGold(ulong value)
        {
            gold.Set(value);
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }

        public void AddGold(ulong value)
        {
            gold.Add(value);
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
            PlayerTask.AddAmount_Big("getGolds", value);
        }
        public void AddGold(LargeNum value)
        {
            gold.Add(value);
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
            PlayerTask.AddAmount_Big("getGolds", value);
        }

        /// <summary>
        /// Floors at zero. If gold is not strictly larger, it is set to 0. For example, gold 50
        /// minus 80 gives 0, and gold 50 minus 50 also takes the Set(0) path.
        /// </summary>
        public void DelGold(ulong value)
        {
            if (gold.LargerThan(value))
            {
                gold.Decrease(value);
            }
            else
            {
                gold.Set(0);
            }
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }

        /// <summary>
        /// Same floor-at-zero rule as the ulong overload.
        /// </summary>
        public void DelGold(LargeNum value)
        {
            if (gold.LargerThan(value))
            {
                gold.Decrease(value);
            }
            else
            {
                gold.Set(0);
            }
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }


        public void SetDiamond(ulong value)
        {
            diamond.Set(value);
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }

        public void AddDiamond(ulong value)
        {
            diamond.Add(value);
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
            PlayerTask.AddAmount_Big("getDiamonds", value);
        }

        public void AddDiamond(LargeNum value)
        {
            diamond.Add(value);
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
            PlayerTask.AddAmount_Big("getDiamonds", value);
        }
        /// <summary>
        /// Same floor-at-zero rule as DelGold.
        /// </summary>
        public void DelDiamond(ulong value)
        {
            if (diamond.LargerThan(value))
            {
                diamond.Decrease(value);
            }
            else
            {
                diamond.Set(0);
            }
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }

        private void SetExp(int exp)
        {
            this.exp = exp;
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }
        /// <summary>
        /// At LEVEL_COUNT or above, exp stops changing. Reaching expNextLevel raises the level
        /// once, and the new exp is 0 with any excess dropped. For example, exp 8 with 10 needed
        /// plus 5 gives one level up and exp 0, not 3.
        /// </summary>
        public void AddExp(int exp)
        {
            if (level >= DataConfig.LEVEL_COUNT)
            {
                return;
            }

            int newExp = this.exp + exp;
            if (newExp >= expNextLevel)
            {
                // The level setter runs here and loads the next level's expNextLevel and
                // planeCount.
                level++;
                newExp = 0;
                // Rewards are read from the row of the level just reached.
                DOPlayerLevel levelCfg = DataConfig.GetLevel(level);
                AddGold(levelCfg.reward_gold);
                AddDiamond((ulong)levelCfg.reward_diamond);
            }
            this.exp = newExp;
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }

        /// <summary>
        /// Covers slotted and hidden tanks alike.
        /// </summary>
        public void refreshTankIncome()
        {
            foreach (PlayerTank tank in tanks.Values)
            {
                tank.RefreshIncome();
            }

            foreach (PlayerTank tank in hideTanks)
            {
                tank.RefreshIncome();
            }
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }

        // 计算离线添加金币
        public ulong CalcTimeItemGold(int itemId)
        {
            DOItem timeItem = DataConfig.GetTimeItem(itemId);
            if (timeItem == null)
            {
                return 0;
            }

            ulong value = 0;
            foreach (PlayerTank tank in tanks.Values)
            {
                value = value + tank.tank.output_gold_second;
            }
            foreach (PlayerTank tank in hideTanks)
            {
                value = value + tank.tank.output_gold_second;
            }
            return (ulong)(((float)value) * timeItem.value * 3600f);
        }

        // 收益+抢劫 buff
        public int tankBuffShouYiLevel
        {
            get
            {
                return _tankBuffShouYiLevel;
            }
            // Recomputes both rates, so every tank's income is refreshed.
            set
            {
                _tankBuffShouYiLevel = value;
                RefreshRates();
                EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
            }
        }

        // 消耗 buff
        public int tankBuffPriceLevel
        {
            get
            {
                return _tankBuffPriceLevel;
            }
            // Unlike the income buff level, this does not touch the rates.
            set
            {
                _tankBuffPriceLevel = value;
                EventManager.GetInstance.DispatchEvent("ITEM_BUFF_PRICE_BUYED");
            }
        }

        public float rateShouYi
        {
            get
            {
                return _rateShouYi;
            }
            set
            {
                _rateShouYi = value;
                refreshTankIncome();
            }
        }

        public float rateZengYi
        {
            get
            {
                return _rateZengYi;
            }
            set
            {
                _rateZengYi = value;
                refreshTankIncome();
            }
        }

        /// <summary>
        /// Adds the active income item's rate and the config rate for the current buff level. A
        /// missing config row adds nothing. For example, 0.5 plus 0.2 gives rateShouYi 1.7. Both
        /// rate setters call refreshTankIncome, so every call refreshes each tank twice.
        /// </summary>
        public void RefreshRates()
        {
            // 收益
            float shouyiValue = 0.0f;
            // 收益道具 buff
            if (ItemBuffShouYi.inst.actived)
            {
                shouyiValue += ItemBuffShouYi.inst.rateShouYi;
            }
            // 永久阵亡坦克收益 buff
            DOTankBuffShouYi cfgTankBuffShouYi = DataConfig.GetTankShouYiBuff(tankBuffShouYiLevel);
            if (cfgTankBuffShouYi != null)
            {
                shouyiValue += cfgTankBuffShouYi.rate;
            }
            rateShouYi = 1.0f + shouyiValue;

            // 暴击
            rateZengYi = 0.0f;
        }

        /// <summary>
        /// Returns 2 while the ZengYi item is active and 1 otherwise. It does not read rateZengYi.
        /// </summary>
        public float GetRateIncome()
        {
            float rateIncome = 1.0f;
            if (ItemBuffZengYi.inst.actived)
            {
                rateIncome = 2.0f;
            }
            return rateIncome;
        }

        // 获取每秒收益
        public float GetIncomePerSeconds()
        {
            float sum = 0;
            foreach (PlayerTank tank in tanks.Values)
            {
                if (tank.state == TankState.Normal)
                {
                    sum += tank.outputInSecond;
                }
            }
            return sum;
        }

        /// <summary>
        /// Ids never recorded give 0.
        /// </summary>
        public int GetTankBuyCount(int tankId)
        {
            int count = 0;
            if (buyTankCounts.TryGetValue(tankId, out count))
            {
                return count;
            }
            return 0;
        }

        ///----------------------------------------
        // 坦克相关
        public int usingTankId
        {
            get
            {
                return _usingTankId;
            }
            set
            {
                _usingTankId = value;
                EventManager.GetInstance.DispatchEvent("PLAYER_USING_TANK_UPDATED");
            }
        }

        public void ClearUsingTankId_AD()
        {
            usingTankId_AD = -1;
        }

        // 可上场次数
        private int _planeCount;
        /// <summary>
        /// Only the level setter and ReadPlayerTanks change this. It bounds the valid slot numbers
        /// to 1..planeCount.
        /// </summary>
        public int planeCount
        {
            get
            {
                return _planeCount;
            }
            private set
            {
                _planeCount = value;
                EventManager.GetInstance.DispatchEvent("PLAYER_PLANE_COUNT_UPDATED");
            }
        }

        // 玩家位置上方的坦克
        public PlayerTank GetTankByPlaneId(int planeId)
        {
            if (!tanks.ContainsKey(planeId))
            {
                return null;
            }
            return tanks[planeId];
        }

        // 是否拥有该坦克
        public bool HaveTank(int tankId)
        {
            foreach (PlayerTank tank in tanks.Values)
            {
                if (tank.tankId == tankId)
                {
                    return true;
                }
            }

            return false;
        }

        // 是否有空位
        public bool HaveEmptyPlane()
        {
            return tanks.Count < planeCount;
        }

        // 将坦克解放
        public void FreeUpTank(PlayerTank tank, int tankId)
        {
            if (tank != null)
            {
                if (tank.tankId < tankId)
                {
                    tank.SetTank(tankId, tank.state);
                    onRefreshTank();

                    // 更新玩家番数
                    if (unlockTankId < tankId && tank.state == TankState.Normal)
                    {
                        unlockTankId = tankId;
                        EventManager.GetInstance.DispatchEvent("PLAYER_UNLOCK_TANK");
                    }
                }
            }
        }

        // 设置一个飞机上方的坦克
        public void SetTank(int planeId, int tankId, TankState state)
        {
            if (planeId <= 0 || planeId > planeCount)
            {
                return;
            }

            if (!tanks.ContainsKey(planeId))
            {
                PlayerTank tank = new PlayerTank(tankId, state);
                if (tank != null)
                {
                    tank.planeId = planeId;
                    tanks.Add(planeId, tank);

                    // 更新玩家番数
                    if (unlockTankId < tankId && state == TankState.Normal)
                    {
                        unlockTankId = tankId;
                        EventManager.GetInstance.DispatchEvent("PLAYER_UNLOCK_TANK");
                    }
                    onRefreshTank();
                }
            }
        }

        // 自动盲盒
        public void UnboxTank(int planeId)
        {
            if (planeId <= 0 || planeId > planeCount)
            {
                return;
            }

            if (!tanks.ContainsKey(planeId))
            {
                return;
            }

            PlayerTank tank = GetTankByPlaneId(planeId);
            if (tank != null)
            {
                tank.state = TankState.Normal;

                // 更新玩家番数
                if (unlockTankId < tank.tankId)
                {
                    unlockTankId = tank.tankId;
                    EventManager.GetInstance.DispatchEvent("PLAYER_UNLOCK_TANK");
                }
                onRefreshTank();
            }
        }

        // 新增一个坦克
        public PlayerTank AddTank(int tankId, TankState state, bool force = false)
        {
            // 如果有空位，则...
            for (int i = 1; i <= planeCount; i++)
            {
                if (!tanks.ContainsKey(i))
                {
                    SetTank(i, tankId, state);
                    return GetTankByPlaneId(i);
                }
            }

            // 没空位，如果force，则...
            if (!force)
            {
                return null;
            }
            PlayerTank tankNew = new PlayerTank(tankId, TankState.GoldBoxed);
            if (tankNew != null)
            {
                hideTanks.Add(tankNew);
                onRefreshTank();
                return tankNew;
            }
            return null;
        }

        // 判断坦克是否可以出售
        public bool CanSellTank(int tankId)
        {
            foreach (PlayerTank tank in tanks.Values)
            {
                if (tank.tankId > tankId)
                {
                    return true;
                }
            }
            return false;
        }

        // 出售坦克
        public LargeNum SellTank(int planeId, bool force)
        {
            LargeNum value = new LargeNum(0);
            if (tanks.ContainsKey(planeId))
            {
                PlayerTank tank = tanks[planeId];
                if (force || CanSellTank(tank.tankId))
                {
                    value = tank.tank.SellGolds;
                    tanks.Remove(planeId);
                    AddGold(value);
                    EventManager.GetInstance.DispatchEvent("PLANER_TANK_UPDATED");

                    // 如果galleryFinTank有空位，则...
                    showTankHided();
                }
            }
            return value;
        }

        // 挪动坦克
        public void MoveTank(int planeId1, int planeId2)
        {
            if (planeId1 <= 0 || planeId1 > planeCount)
            {
                return;
            }
            if (planeId2 <= 0 || planeId2 > planeCount)
            {
                return;
            }
            if (planeId1 == planeId2)
            {
                return;
            }

            PlayerTank srcTank = GetTankByPlaneId(planeId1);
            PlayerTank dstTank = GetTankByPlaneId(planeId2);

            if (srcTank == null)
            {
                return;
            }
            else if (dstTank == null)
            {
                Debug.Log("移动到空位");
                tanks[planeId2] = srcTank;
                srcTank.planeId = planeId2;
                tanks.Remove(planeId1);
            }
            else
            {
                if (srcTank.tankId != dstTank.tankId)
                {
                    Debug.Log("移动交换位置");
                    // 交换
                    tanks[planeId1] = dstTank;
                    dstTank.planeId = planeId1;
                    tanks[planeId2] = srcTank;
                    srcTank.planeId = planeId2;
                }
                else
                {
                    Debug.Log("合并");
                    MergeTank(planeId1, planeId2);
                }
            }
            onRefreshTank();
        }

        // 合并坦克
        private void MergeTank(int planeId1, int planeId2)
        {
            PlayerTank srcTank = GetTankByPlaneId(planeId1);
            PlayerTank dstTank = GetTankByPlaneId(planeId2);

            if (srcTank == null || dstTank == null || srcTank == dstTank || srcTank.tankId != dstTank.tankId)
            {
                return;
            }

            if (srcTank.tankId == DataConfig.TANK_COUNT)
            {
                return; // 最高级，不能再合成了
            }

            int newTankId = srcTank.tankId + 1;
            // Compared before SetTank raises unlockTankId, so this sees the old unlock value.
            if (newTankId > unlockTankId)
            {
                usingTankId = newTankId;
            }
            AddExp(1);

            // 消除
            tanks.Remove(planeId1);
            tanks.Remove(planeId2);

            // 新增坦克
            SetTank(planeId2, newTankId, TankState.Normal);

            // 如果galleryFinTank有空位，则...
            showTankHided();
        }

        /// <summary>
        /// Repeats until the hidden list or the free slots run out. The HaveEmptyPlane check means
        /// AddTank without force always finds a slot. A new GoldBoxed PlayerTank is built from the
        /// hidden tank's id.
        /// </summary>
        private void showTankHided()
        {
            if (hideTanks.Count > 0 && HaveEmptyPlane())
            {
                PlayerTank tank = hideTanks[0];
                AddTank(tank.tankId, TankState.GoldBoxed);
                hideTanks.RemoveAt(0);

                showTankHided(); // 递归
            }
        }

        // 买坦克
        public PlayerTank BuyTank(int tankId, bool force = false)
        {
            PlayerTank tankNew = AddTank(tankId, TankState.Normal, force);
            if (tankNew != null)
            {
                ++buyTankCounts[tankId];
                EventManager.GetInstance.DispatchEvent("PLAYER_TANK_BUYED");
            }
            return tankNew;
        }

        // 玩家收益基础
        public LargeNum GetAllTankBaseOutput()
        {
            LargeNum rst = new LargeNum(0);

            // 飞机上的坦克
            foreach (PlayerTank tank in tanks.Values)
            {
                rst.Add(tank.tank.output_gold_second);
            }

            // gallery 收集坦克
            foreach (PlayerTank tank in hideTanks)
            {
                rst.Add(tank.tank.output_gold_second);
            }

            return rst;
        }

        ///------------------------------
        // 读写数据
        private void ReadAllPlayerData()
        {
            bool firstTime = ReadPlayerData();
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
            if (firstTime)
            {
                gold.Set(DataConfig.NEW_PLAYER_GOLD);
                diamond.Set(DataConfig.NEW_PLAYER_DIAMOND);
                exp = 0;
                level = DataConfig.LEVEL_MIN;
                tankBuffPriceLevel = 0;
                tankBuffShouYiLevel = 0;
                finishChapter = 0;

                // Two id-1 tanks take the first free slots, which come from the LEVEL_MIN config's
                // plane count.
                AddTank(1, TankState.Normal);
                AddTank(1, TankState.Normal);

                // 时间道具
                ItemBuffShouYi.inst.actived = false;
                ItemBuffZengYi.inst.actived = false;

                // 签到
                PlayerSignIn.inst.signedDayCount = 0;
                PlayerSignIn.inst.signedToday = false;
            }
            else
            {
                ReadPlayerTanks();
            }
        }

        // 保存所有数据
        public void SaveAllPlayerData()
        {
            SavePlayerData();
            SavePlayerTanks();
            SaveOnlineTime();
        }

        /// <summary>
        /// Until getLastOnlineTime has read the previous session's time, the 100 ms save loop would
        /// overwrite it. The gate keeps that from happening.
        /// </summary>
        public void SaveOnlineTime()
        {
            if (haveGetOnlineTimeOnStart)
            {
                PlayerPrefs.SetString("onlineTime", DateTime.Now.ToString());
            }
        }

        /// <summary>
        /// Returns the stored time, or now if it is missing or cannot be parsed, which gives a zero
        /// offline span. It then opens the gate and stores now, so a later call returns about the
        /// current time.
        /// </summary>
        public DateTime getLastOnlineTime()
        {
            DateTime onlineTime;
            if (!DateTime.TryParse(PlayerPrefs.GetString("onlineTime", ""), out onlineTime))
            {
                onlineTime = DateTime.Now;
            }
            if (!haveGetOnlineTimeOnStart)
            {
                haveGetOnlineTimeOnStart = true;
            }
            SaveOnlineTime();
            return onlineTime;
        }

        /// <summary>
        /// level is set before any tanks are restored because its setter also sets planeCount. The
        /// three Hongbao flags are reset to true on every load.
        /// </summary>
        private bool ReadPlayerData()
        {
            int isNewPlayer = PlayerPrefs.GetInt("isNewPlayer", 1);
            exp = PlayerPrefs.GetInt("exp", 0);
            level = PlayerPrefs.GetInt("level", DataConfig.LEVEL_MIN);
            gold.Set(PlayerPrefs.GetString("gold", "0"));
            diamond.Set(PlayerPrefs.GetString("diamond", "0"));
            finishChapter = PlayerPrefs.GetInt("finishChapter", 0);
            tankBuffPriceLevel = PlayerPrefs.GetInt("tankBuffPriceLevel", 0);
            tankBuffShouYiLevel = PlayerPrefs.GetInt("tankBuffShouYiLevel", 0);

            isNewPlayerForHongbao = GameData.GetBool("isNewPlayerForHongbao", true);
            HongbaoData.isNewUserForEvent_GetCashSwitch = true;
            HongbaoData.isNewUserForEvent_GetTixianSwitch = true;
            HongbaoData.isNewUserForEvent_OpenTixianUI = true;

            return isNewPlayer == 1;
        }

        /// <summary>
        /// Writing 0 for isNewPlayer sends the next load down the restore path. Gold and diamond
        /// are stored as strings and read back with Set(string).
        /// </summary>
        private void SavePlayerData()
        {
            PlayerPrefs.SetInt("isNewPlayer", 0);
            PlayerPrefs.SetInt("exp", exp);
            PlayerPrefs.SetInt("level", level);
            
            PlayerPrefs.SetString("gold", gold.ToString());
            PlayerPrefs.SetString("diamond", diamond.ToString());
            PlayerPrefs.SetInt("finishChapter", finishChapter);
            PlayerPrefs.SetInt("tankBuffPriceLevel", tankBuffPriceLevel);
            PlayerPrefs.SetInt("tankBuffShouYiLevel", tankBuffShouYiLevel);
            GameData.SetBool("isNewPlayerForHongbao", isNewPlayerForHongbao);
        }

        /// <summary>
        /// The saved planeCount, default 4, overrides the value the level setter just derived. A
        /// slot id of 0 means empty. Only ids are stored, so slotted tanks return in Normal state
        /// and hidden ones as GoldBoxed.
        /// </summary>
        private void ReadPlayerTanks()
        {
            unlockTankId = PlayerPrefs.GetInt("unlockTankId", 1);
            usingTankId = PlayerPrefs.GetInt("usingTankId", 1);
            usingTankId_AD = PlayerPrefs.GetInt("usingTankId_AD", -1);

            planeCount = PlayerPrefs.GetInt("planeCount", 4);

            for (int i = 1; i <= planeCount; i++)
            {
                int tankId = PlayerPrefs.GetInt(string.Format("tankPlane{0}", i), 0);
                if (tankId > 0)
                {
                    SetTank(i, tankId, TankState.Normal);
                }
            }

            // 预留坦克
            int hideTankCount = PlayerPrefs.GetInt("hideTankCount", 0);
            for (int i = 0; i < hideTankCount; i++)
            {
                int tankId = PlayerPrefs.GetInt(string.Format("tankHide{0}", i), -1);
                if (tankId > 0)
                {
                    PlayerTank tank = new PlayerTank(tankId, TankState.GoldBoxed);
                    hideTanks.Add(tank);
                }
            }
            for(int i = 1; i <= DataConfig.TANK_COUNT; ++i)
            {
                buyTankCounts[i] = PlayerPrefs.GetInt(string.Format("tankBuyTimes{0}", i), 0);
            }
        }

        /// <summary>
        /// Empty slots are written as 0. Ids missing from buyTankCounts are added in memory as 0
        /// but not written.
        /// </summary>
        private void SavePlayerTanks()
        {
            PlayerPrefs.SetInt("unlockTankId", unlockTankId);
            PlayerPrefs.SetInt("usingTankId", usingTankId);
            PlayerPrefs.SetInt("usingTankId_AD", usingTankId_AD);
            PlayerPrefs.SetInt("planeCount", planeCount);

            for (int i = 1; i <= planeCount; i++)
            {
                PlayerTank tank = GetTankByPlaneId(i);

                PlayerPrefs.SetInt(string.Format("tankPlane{0}", i), (tank == null) ? 0 : tank.tankId);
            }

            PlayerPrefs.SetInt("hideTankCount", hideTanks.Count);
            for (int i = 0; i < hideTanks.Count; i++)
            {
                PlayerTank tank = hideTanks[i];

                PlayerPrefs.SetInt(string.Format("tankHide{0}", i), tank.tankId);
            }

            for(int i = 1; i <= DataConfig.TANK_COUNT; ++i)
            {
                int cnt;
                if (buyTankCounts.TryGetValue(i, out cnt))
                {
                    PlayerPrefs.SetInt(string.Format("tankBuyTimes{0}", i), cnt);
                }
                else
                {
                    buyTankCounts[i] = 0;
                }
            }
        }
        ///---------------------------------
        // 更新
        private void onRefreshTank()
        {
            RefreshRates();
            EventManager.GetInstance.DispatchEvent("PLANER_TANK_UPDATED");
            EventManager.GetInstance.DispatchEvent("PLAYER_INFO_UPDATED");
        }

        ///---------------------------------------
        // 计算收益
        // time的单位：s
        // 当前必须依次计算每只坦克的每次收益，否则坦克技能的修正不可行
        public void CalcIncome(float time)
        {
            foreach (PlayerTank tank in tanks.Values)
            {
                if (tank != null)
                {
                    tank.CalcIncome(time);
                }
            }

            foreach (PlayerTank tank in hideTanks)
            {
                if (tank != null)
                {
                    tank.CalcIncome(time);
                }
            }
        }

        /// <summary>
        /// procCount counts ticks. procSeconds rises on ticks 2, 12, 22 and so on, once every ten
        /// ticks, so it tracks whole seconds.
        /// </summary>
        private uint procCount = 0;
        private uint procSeconds = 0;
        // 10 per second
        public void procTime100ms()
        {
            /// working1.
            CalcIncome(0.1f);
            /// working2.
            SaveAllPlayerData();
            /// working3.
            if (2 == (procCount % 10))
            {
                procSeconds++;
            }

            ItemBuffZengYi.inst.CheckActive();
            ItemBuffShouYi.inst.CheckActive();

            procCount++;
        }
    }
}
