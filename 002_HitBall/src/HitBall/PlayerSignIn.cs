/*
 * Runs a seven-day sign-in cycle: signedToday and signedDayCount are kept in PlayerPrefs, with the
 * last signed day stored as a short date string. The accessor reloads whenever the current date
 * string differs from the one last read, so the flags follow the calendar without a restart.
 */
using System;
using UnityEngine;

namespace HitBall
{
    public class PlayerSignIn
    {
        public bool signedToday;
        public int signedDayCount;

        private string readDay;

        private static PlayerSignIn _inst;
        private PlayerSignIn()
        {
            readData();
        }
        public static PlayerSignIn inst
        {
            get
            {
                if (_inst == null)
                    _inst = new PlayerSignIn();
                // A new day since the last read: signedToday and the cycle are worked out again.
                else if (_inst.readDay != DateTime.Today.ToShortDateString())
                    _inst.readData();
                return _inst;
            }
        }

        public void DoSignIn()
        {
            // Sign-in is counted at most once a day. Each accepted sign-in records today as the
            // last signed day and notifies PlayerCashTask.
            if (signedToday)
                return;        // 只能签到一次

            ++signedDayCount;
            signedToday = true;
            saveData();


            PlayerCashTask.inst.DoSign();
        }


        private void saveData()
        {
            PlayerPrefs.SetInt("signedDayCount", signedDayCount);
            // Stored in the current culture's short date format and compared as text in readData.
            PlayerPrefs.SetString("signedLastDay", DateTime.Today.ToShortDateString());
        }
        private void readData()
        {
            signedDayCount = PlayerPrefs.GetInt("signedDayCount", 0);
            string dtStr = DateTime.Today.ToShortDateString();
            readDay = dtStr;

            signedToday = PlayerPrefs.GetString("signedLastDay", "") == dtStr;

            // A finished cycle restarts only once today is not yet signed, so day 7 stays visible
            // until the next day. Example: count 7, signed yesterday, gives 0; DoSignIn then makes
            // it 1.
            if (signedDayCount >= 7 && signedToday == false)
            {
                signedDayCount = 0;
            }

        }
    }
}// end of namespace
