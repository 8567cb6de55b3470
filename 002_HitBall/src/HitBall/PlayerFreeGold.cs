/*
 * Rations free gold with the free diamond pattern, but with four claims. It is locked until
 * unlockTankId reaches 6, and after the fourth claim it stays locked for two hours from that
 * claim. The payout is scaled from the gold price of a reference tank derived from the highest
 * unlocked tank.
 */
using UnityEngine;
using System;

namespace HitBall
{
    public class PlayerFreeGold
    {
        private static readonly TimeSpan LOCK_SPAN = new TimeSpan(2, 0, 0);
        private const int UNLOCK_TANK_LEVEL = 6;
        private const int TIMES_COUNT = 4;
        private int timesGot = 0;
        private static PlayerFreeGold _inst;
        private DateTime resetTime = DateTime.Now;

        /// <summary>
        /// Per-claim multiplier indexed by timesGot, which is 0..3 while unlocked. Every entry is
        /// 1, so each claim pays the same.
        /// </summary>
        private static readonly float[] rates = new float[] { 1f, 1f, 1f, 1f, 1f };

        private PlayerFreeGold()
        {

        }

        public static PlayerFreeGold inst
        {
            get
            {
                if (PlayerFreeGold._inst == null)
                {
                    PlayerFreeGold._inst = new PlayerFreeGold();
                    PlayerFreeGold._inst.readData();
                }
                return PlayerFreeGold._inst;
            }
        }

        /// <summary>
        /// Clamps timesGot into 0..4, then clears it once the two-hour deadline has passed.
        /// </summary>
        private void checkUnlock()
        {
            if (timesGot > TIMES_COUNT)
            {
                timesGot = TIMES_COUNT;
            }
            if (timesGot < 0)
            {
                timesGot = 0;
            }

            if (timesGot >= TIMES_COUNT && resetTime <= DateTime.Now)
            {
                timesGot = 0;
            }
        }

        public bool isLocked()
        {
            if (PlayerData.me.unlockTankId < UNLOCK_TANK_LEVEL)
            {
                return true;
            }

            checkUnlock();
            return (this.timesGot >= TIMES_COUNT);
        }

        /// <summary>
        /// Takes the config of unlockTankId, steps to the tank at its unlock_buy_gold_level minus
        /// one, and multiplies that tank's buy_gold by the BuyTank price rate and the claim
        /// multiplier. For example, if unlockTankId 8 has unlock_buy_gold_level 6, the payout is
        /// tank 5's buy_gold × rateHigh × 1. It returns 0 when locked or when the first config
        /// lookup fails.
        /// </summary>
        public LargeNum GetAmount()
        {
            checkUnlock();
            if (!isLocked())
            {
                float rateLow = BuyTank.GetPriceRate();
                DOTank baseTank = DataConfig.GetTank(PlayerData.me.unlockTankId);
                if (baseTank != null)
                {
                    baseTank = DataConfig.GetTank(baseTank.unlock_buy_gold_level - 1);
                    float rateHigh = BuyTank.GetPriceRateOfTank(baseTank, rateLow);
                    if (baseTank != null)
                    {
                        return new LargeNum(baseTank.buy_gold).Multiply(rateHigh * rates[timesGot]);
                    }
                }
            }
            return new LargeNum(0);
        }

        /// <summary>
        /// Counts a claim without checking the lock. The deadline is set only at the fourth claim.
        /// </summary>
        public void DoGet()
        {
            timesGot++;
            if (timesGot >= TIMES_COUNT)
            {
                resetTime = DateTime.Now + LOCK_SPAN;
            }
            saveData();

            EventManager.GetInstance.DispatchEvent("FREE_GOLD_GET");
        }

        private void saveData()
        {
            PlayerPrefs.SetInt("freeGold_timesGot", timesGot);
            PlayerPrefs.SetString("freeGold_resetTime", resetTime.ToString());
        }

        private void readData()
        {
            this.timesGot = PlayerPrefs.GetInt("freeGold_timesGot", 0);
            DateTime timeNow = DateTime.Now;
            if (!DateTime.TryParse(PlayerPrefs.GetString("freeGold_resetTime", ""), out resetTime))
            {
                resetTime = timeNow;
            }
            checkUnlock();
        }
    }
}
