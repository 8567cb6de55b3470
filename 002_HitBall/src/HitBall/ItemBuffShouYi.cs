/*
 * Keeps one lazily created timed buff whose on/off flag and end time persist in PlayerPrefs.
 * Turning it on starts a one-minute window, dispatches GOLD_RAIN and asks PlayerData to recompute
 * rates. Expiry only happens when a caller runs CheckActive after the end time, and GetProgress
 * reports the share of the window still left.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace HitBall
{
    public class ItemBuffShouYi
    {
        public readonly float rateShouYi = 5f; // 翻倍比例，直出货币翻倍 
        public readonly TimeSpan ACTIVE_SPAN = new TimeSpan(0, 1, 0); // buff 持续时间

        public readonly int needLevel = 5; // 需要等级

        public readonly uint priceDiamond = 10; // 价格，钻石

        public readonly string icon = "gains_bonus"; // icon, coins_bonus
        public string name {
            get{return GameStrings.Get("fmtTanShouYiItem");}
        }

        private bool _active = false;
        public DateTime endTime = DateTime.Now;

        #region static ItemBuffShouYi inst;
        private static ItemBuffShouYi _inst;
        /// <summary>
        /// The first access builds the instance and loads its saved state before returning it.
        /// </summary>
        public static ItemBuffShouYi inst {
            get {
                if (_inst == null)
                {
                    _inst = new ItemBuffShouYi();
                    _inst.readData();
                }
                return _inst;
            }
        }
        #endregion
        private ItemBuffShouYi() {}
        private void saveData()
        {
            PlayerPrefs.SetInt("buffShouYi_actived", this.actived ? 1 : 0);
            PlayerPrefs.SetString("buffShouYi_endTime", this.endTime.ToString());
        }
        /// <summary>
        /// The buff loads active only if it was saved active and its end time is still ahead;
        /// end-time text that fails to parse becomes now, which leaves it inactive.
        /// </summary>
        private void readData()
        {
            bool _actived = (PlayerPrefs.GetInt("buffShouYi_actived", 0) == 1);
            DateTime timeNow = DateTime.Now;
            if (!DateTime.TryParse(PlayerPrefs.GetString("buffShouYi_endTime", ""), out endTime))
            {
                endTime = timeNow;
            }
            _active = _actived && endTime > timeNow;
        }
        public bool actived {
            get{return _active;} 
            // Setting true while already active restarts the full span from now rather than adding
            // to it; every set saves and refreshes rates, even when the value is unchanged.
            set{
                _active = value;
                if(value)
                {
                    endTime = DateTime.Now + ACTIVE_SPAN;
                    EventManager.GetInstance.DispatchEvent("GOLD_RAIN", null);
                }else
                {
                    endTime = DateTime.Now;
                }
                saveData();
                PlayerData.me.RefreshRates();
            }
        }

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
                // For example, with 30 seconds left of the 60-second span this returns 0.5.
                return (float)((endTime - DateTime.Now).TotalSeconds / ACTIVE_SPAN.TotalSeconds);
                
            }
            return 0f;
        }
    }
}
