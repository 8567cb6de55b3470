/*
 * Keeps the lucky-draw state, made up of the chances used today and a total per item type, and
 * persists it in PlayerPrefs. A lazily built singleton loads the saved values and applies the
 * daily reset from checkData, which chancesLeft also calls on every read. DoChouJiang spends a
 * chance, adds the prize to the matching total with a 9.5 cap, saves, and notifies the server when
 * a total changed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace HitBall
{
    public enum SuperLuckyItemType { iPhone11Shards, HuaweiP30proShards, Gold }

    public class SuperLuckyData
    {
        public static bool isOpened = false;
        /// <summary>
        /// Ten chances per day: the first two are free and the other eight need a video.
        /// </summary>
        public const int CHANCES_PER_DAY = 10;
        public const int CHANCES_FREE_PER_DAY = 2;
        public const int CHANCES_AD_PER_DAY = 8;

        public const int DUIHUAN_CHARDS = 10;
        public const float MAX_CHARDS = 9.5f;

        /// <summary>
        /// Chances spent today; reset to zero when a later server day is seen.
        /// </summary>
        int chancesUsed = 0;

        public SuperLuckyItem GetItem(SuperLuckyItemType type)
        {
            return items[type];
        }

        /// <summary>
        /// 时间戳每日重置
        /// </summary>
        DateTime currDay = DateTime.Today;

        public Dictionary<SuperLuckyItemType, SuperLuckyItem> items = new Dictionary<SuperLuckyItemType, SuperLuckyItem>();

        private static SuperLuckyData _inst;

        private SuperLuckyData()
        {
            items.Add(SuperLuckyItemType.iPhone11Shards, new SuperLuckyItem(SuperLuckyItemType.iPhone11Shards, 0));
            items.Add(SuperLuckyItemType.HuaweiP30proShards, new SuperLuckyItem(SuperLuckyItemType.HuaweiP30proShards, 0));
            items.Add(SuperLuckyItemType.Gold, new SuperLuckyItem(SuperLuckyItemType.Gold, 0));
        }

        public static SuperLuckyData inst
        {
            get
            {
                // First access constructs the instance and loads saved data, which also applies
                // the daily check.
                if (_inst == null)
                {
                    _inst = new SuperLuckyData();
                    _inst.readData();
                }
                return _inst;
            }
        }

        /// <summary>
        /// Test helper; returns false when the singleton does not exist yet.
        /// </summary>
        public static bool TestResetTimeUsed()
        {
            if (_inst == null)
            {
                return false;
            }
            _inst.chancesUsed = 0;
            _inst.saveData();
            return true;
        }

        public void DoChouJiang(SuperLuckyItem item)
        {
            // Once all ten chances are spent, the draw is ignored and nothing changes.
            if (chancesUsed >= CHANCES_PER_DAY)
            {
                return;
            }
            if (GameCtrl.isTestEnabled && TestSuperLucky.isCheating)
            {
                Debug.Log("作弊：不消耗抽奖次数");
            }
            else
            {
                chancesUsed++;
            }
            // Updates the stored item of the same type in place, so components that got it from
            // GetItem see the new amount.
            SuperLuckyItem itemCurr = items[item.type];
            float oldAmount = itemCurr.amount;
            itemCurr.amount += item.amount;
            // Example: 9 shards plus 1 gives 10, which is capped to 9.5; a later +0.5 leaves 9.5,
            // so no server update follows.
            if (itemCurr.amount > MAX_CHARDS)
            {
                itemCurr.amount = MAX_CHARDS;
            }
            saveData();
            //判断是否发生提现信息数据变化
            if (itemCurr.amount != oldAmount)
            {
                HongbaoData.SendAmountToServer();
            }
        }

        public void SetItemAmount(SuperLuckyItemType itemType, float amount)
        {
            items[itemType].amount = amount > MAX_CHARDS ? MAX_CHARDS : amount;
            saveData();
        }

        /// <summary>
        /// 剩余抽奖次数
        /// </summary>
        public int chancesLeft
        {
            get
            {
                checkData();
                return CHANCES_PER_DAY - chancesUsed;
            }
        }

        private void saveData()
        {
            PlayerPrefs.SetInt("superlucky_chancesUsed", chancesUsed);
            // The day is stored as a string, and readData parses it back.
            PlayerPrefs.SetString("superlucky_currDay", currDay.ToString());

            foreach (var item in items.Values)
            {
                PlayerPrefs.SetFloat("superlucky_amount_" + item.type, item.amount);
            }
        }

        private void readData()
        {
            chancesUsed = PlayerPrefs.GetInt("superlucky_chancesUsed", 0);
            // If parsing fails, currDay becomes DateTime.MinValue, so the next checkData with a
            // known date resets the chances.
            DateTime.TryParse(PlayerPrefs.GetString("superlucky_currDay", ""), out currDay);

            foreach (var item in items.Values)
            {
                // Amounts with no saved key read as 0.
                item.amount = PlayerPrefs.GetFloat("superlucky_amount_" + item.type);
            }

            checkData();
        }

        private void checkData()
        {
            if (chancesUsed < 0)
            {
                chancesUsed = 0;
            }

            DateTime today;
            if (GameCtrl.TryGetTimeToday(out today))
            {
                // Only a later server day resets the count; an earlier or equal day leaves it as
                // it is.
                if (currDay < today)
                {
                    currDay = today;
                    chancesUsed = 0;
                }
            }
            else
            {
                new TipFloatWin("没有获得时间戳");
                // Without a server date, all chances count as used, so no draw is possible.
                chancesUsed = CHANCES_PER_DAY;
            }
        }
    }
}
