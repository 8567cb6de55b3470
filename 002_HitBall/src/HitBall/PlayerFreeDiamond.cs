/*
 * Rations a free diamond reward. It stays locked until unlockTankId reaches 6, then allows five
 * claims of 5 diamonds. After the fifth claim it stays locked for two hours from that claim. The
 * claim count and reset time live in a lazily created singleton backed by PlayerPrefs.
 */
using UnityEngine;
using System;

namespace HitBall
{
    public class PlayerFreeDiamond
    {
        private static readonly TimeSpan LOCK_SPAN = new TimeSpan(2, 0, 0);
        private const int UNLOCK_TANK_LEVEL = 6;
        private const int TIMES_COUNT = 5;
        private const uint DIAMOND_AMOUNT = 5;
        private int timesGot = 0;
        private static PlayerFreeDiamond _inst;
        private DateTime resetTime = DateTime.Now;

        private PlayerFreeDiamond()
        {

        }

        public static PlayerFreeDiamond inst
        {
            get
            {
                if (PlayerFreeDiamond._inst == null)
                {
                    PlayerFreeDiamond._inst = new PlayerFreeDiamond();
                    _inst.readData();
                }
                return PlayerFreeDiamond._inst;
            }
        }

        /// <summary>
        /// Clamps timesGot into 0..5, then clears it once the deadline has passed. For example, a
        /// fifth claim at 10:00 sets the deadline to 12:00, and a check at 12:01 resets the count
        /// to 0.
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
            return timesGot >= TIMES_COUNT;
        }

        /// <summary>
        /// Returns 5 or 0 and credits nothing itself.
        /// </summary>
        public ulong GetAmount()
        {
            checkUnlock();
            if (isLocked())
            {
                return 0;
            }
            return DIAMOND_AMOUNT;
        }

        /// <summary>
        /// Counts a claim without checking the lock. The two-hour deadline is set only on reaching
        /// the limit.
        /// </summary>
        public void DoGet()
        {
            timesGot++;
            if(timesGot >= TIMES_COUNT)
            {
                resetTime = DateTime.Now + LOCK_SPAN;
            }
            saveData();

            EventManager.GetInstance.DispatchEvent("FREE_DIAMOND_GET");
        }

        private void saveData()
        {
            PlayerPrefs.SetInt("freeDiamond_timesGot", timesGot);
            PlayerPrefs.SetString("freeDiamond_resetTime", resetTime.ToString());
        }

        private void readData()
        {
            timesGot = PlayerPrefs.GetInt("freeDiamond_timesGot", 0);
            DateTime timeNow = DateTime.Now;
            if (!DateTime.TryParse(PlayerPrefs.GetString("freeDiamond_resetTime", ""), out resetTime))
            {
                resetTime = timeNow;
            }
            checkUnlock();
        }
    }
}
