/*
 * Runs a one-hour cooldown for a free tank. DoGet starts the lock, SetUnLocked ends it early, and
 * isLocked compares the stored reset time with now. The time is persisted as a string, and a
 * missing or unparseable value leaves the tank unlocked.
 */
using UnityEngine;
using System;

namespace HitBall
{
    public class PlayerFreeTank
    {
        private static readonly TimeSpan LOCK_SPAN = new TimeSpan(1, 0, 0);
        private static PlayerFreeTank _inst;
        private DateTime resetTime = DateTime.Now;
        private PlayerFreeTank()
        {

        }

        public static PlayerFreeTank inst
        {
            get
            {
                if (PlayerFreeTank._inst == null)
                {
                    PlayerFreeTank._inst = new PlayerFreeTank();
                    _inst.readData();
                }
                return PlayerFreeTank._inst;
            }
        }

        public bool isLocked()
        {
            return resetTime > DateTime.Now;
        }

        public void SetUnLocked()
        {
            resetTime = DateTime.Now;
            saveData();
        }

        public void DoGet()
        {
            resetTime = DateTime.Now + LOCK_SPAN;
            saveData();
        }
        private void saveData()
        {
            PlayerPrefs.SetString("freeTank_resetTime", resetTime.ToString());
        }

        private void readData()
        {
            DateTime timeNow = DateTime.Now;
            // Falling back to now makes isLocked false at once.
            if (!DateTime.TryParse(PlayerPrefs.GetString("freeTank_resetTime", ""), out resetTime))
            {
                resetTime = timeNow;
            }
        }
    }
}
