/*
 * Holds a single timed buff whose active flag and end time are stored in PlayerPrefs and loaded on
 * first access. Activating it opens a 2 minute 30 second window, counts one use toward the cash
 * task statistics and refreshes player rates. It only expires when CheckActive is called after the
 * end time.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace HitBall
{
    public class ItemBuffZengYi
    {
        public readonly float rateZengYi = 2f; // 翻倍比例，直出货币翻倍 
        public readonly TimeSpan ACTIVE_SPAN = new TimeSpan(0, 2, 30); // buff 持续时间

        public readonly int needLevel; // 需要等级

        public readonly uint priceDiamond = 5; // 价格，钻石

        public readonly string icon = "time"; // icon, time
        public string name {
            get{return GameStrings.Get("fmtTanZengYiItem");}
        }
        public string desc {
            get{return GameStrings.Get("fmtTanZengYiItemDesc");}
        }

        private bool _active = false;
        public DateTime endTime = DateTime.Now;

        #region static ItemBuffZengYi inst;
        private static ItemBuffZengYi _inst;
        public static ItemBuffZengYi inst {
            get {
                if (_inst == null)
                {
                    _inst = new ItemBuffZengYi();
                    _inst.readData();
                }
                return _inst;
            }
        }
        #endregion
        private ItemBuffZengYi() {}
        private void saveData()
        {
            PlayerPrefs.SetInt("buffZengYi_actived", this.actived ? 1 : 0);
            PlayerPrefs.SetString("buffZengYi_endTime", this.endTime.ToString());
        }
        private void readData()
        {
            bool _actived = (PlayerPrefs.GetInt("buffZengYi_actived", 0) == 1);
            DateTime timeNow = DateTime.Now;
            // On a parse failure the end time falls back to now, and because being active also
            // needs a future end time, such a buff loads inactive.
            if (!DateTime.TryParse(PlayerPrefs.GetString("buffZengYi_endTime", ""), out endTime))
            {
                endTime = timeNow;
            }
            _active = _actived && endTime > timeNow;
        }
        public bool actived {
            get{return _active;} 
            // Each set, on or off, saves and refreshes PlayerData rates; turning it on again while
            // active restarts the window and counts one more use through PlayerCashTask.
            set{
                _active = value;
                if (value)
                {
                    endTime = DateTime.Now + ACTIVE_SPAN;
                    PlayerCashTask.inst.DoBufferZengyi();
                }else
                {
                    endTime = DateTime.Now;
                }
                saveData();
                PlayerData.me.RefreshRates();
            }
        }

        /// <summary>
        /// Switches off through the property, so expiry also saves and refreshes rates.
        /// </summary>
        public void CheckActive()
        {
            if (this.actived && endTime < DateTime.Now)
            {
                this.actived = false;
            }
        }
        public float GetProgress()
        {
            if (this.actived)
            {
                // With the 150-second span, 75 seconds remaining gives 0.5; the value is negative
                // if the end time has passed and CheckActive has not yet run.
                return (float)((endTime - DateTime.Now).TotalSeconds / ACTIVE_SPAN.TotalSeconds);
                
            }
            return 0f;
        }
    }
}
