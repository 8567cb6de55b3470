/*
 * Gives 2 energy bottles per claim, up to three claims per calendar day. The remaining count and
 * the date are kept in a lazily created singleton backed by PlayerPrefs.
 */
using UnityEngine;
using System;

namespace HitBall
{
    public class PlayerFreeEnergyBottle
    {
        public const int NUM_EACH_TIME = 2;// 一次送几瓶
        public const int TIMES_EVERY_DAY = 3;

        private int timesLeftToday = TIMES_EVERY_DAY;
        private DateTime theGetDate = DateTime.Today;

        private static PlayerFreeEnergyBottle _inst;
        private PlayerFreeEnergyBottle() {}

        public static PlayerFreeEnergyBottle inst
        {
            get
            {
                if (_inst == null)
                {
                    _inst = new PlayerFreeEnergyBottle();
                    _inst.readData();
                }
                return _inst;
            }
        }

        /// <summary>
        /// Claims only when GetTimesInfo reports a claim left, but saves either way.
        /// </summary>
        public void DoGet()
        {
            if (GetTimesInfo() > 0)
            {
                this.timesLeftToday--;
                PlayerLab.inst.energyBottles += NUM_EACH_TIME;
                this.theGetDate = DateTime.Today;
            }
            this.saveData();
        }

        /// <summary>
        /// A stored date before today restores three claims. A stored date after today, for example
        /// after the device clock moves back, gives zero.
        /// </summary>
        public int GetTimesInfo()
        {
            DateTime curDateTime = DateTime.Today;
            if (theGetDate < curDateTime)
            {
                timesLeftToday = TIMES_EVERY_DAY;
            }
            else if (theGetDate > curDateTime)
            {
                timesLeftToday = 0;
            }
            return timesLeftToday;
        }

        private void saveData()
        {
            PlayerPrefs.SetInt("freeEnergyBottle_timesLeftToday", this.timesLeftToday);
            // Stores today's date, not theGetDate.
            PlayerPrefs.SetString("freeEnergyBottle_getDate", DateTime.Today.ToString());
        }

        private void readData()
        {
            this.timesLeftToday = PlayerPrefs.GetInt("freeEnergyBottle_timesLeftToday", TIMES_EVERY_DAY);
            if (!DateTime.TryParse(PlayerPrefs.GetString("freeEnergyBottle_getDate", ""), out theGetDate))
            {
                theGetDate = DateTime.Today;
            }
        }
    }
}
