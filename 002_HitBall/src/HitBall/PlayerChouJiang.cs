/*
 * Counts draw chances from two sources, a free-round counter tied to a reset time and chances
 * earned by watching ads, and keeps both in PlayerPrefs. DoChouJiang spends one chance, ad chances
 * first, and records the draw for both task systems. GetTimesInfo normalizes the counters and
 * reports the total and the time left until reset. With TIMES_MAX at 0, the free counter is set to
 * 0 on load and on every GetTimesInfo call.
 */
using System;
using UnityEngine;
using SimpleJSON;

namespace HitBall
{
    public class PlayerChouJiang
    {
        public readonly TimeSpan RESET_SPAN = new TimeSpan(4, 0, 0); // 重置次数时间

        public const int NEED_LEVEL = 5; //抽奖需要的等级

        public const uint PRICE_DIAMOND = 5; // 抽奖券价格
        public const int TIMES_MAX = 0; // 抽奖次数上限
        private int times = 0; // 免费抽奖轮次
        private int timesFromPlayAd = 0; // 看一次视频获得 一次抽奖机会 免费机会
        
        private DateTime resetTime = DateTime.Now;

        
        #region static PlayerChouJiang inst;
        private static PlayerChouJiang _inst;
        public static PlayerChouJiang inst {
            get {
                if (_inst == null)
                {
                    _inst = new PlayerChouJiang();
                    _inst.readData();
                }
                return _inst;
            }
        }
        #endregion
        private PlayerChouJiang() {}
        
        /// <summary>
        /// 抽奖完毕
        /// </summary>
        public void DoChouJiang()
        {
            // Ad-earned chances are spent before free ones; spending the last free one starts the
            // 4-hour wait.
            if (timesFromPlayAd > 0)
            {
                timesFromPlayAd -- ;
            }
            else
            {
                if (times > 0)
                {
                    times--;
                    if (times == 0)
                    {
                        this.resetTime = DateTime.Now + RESET_SPAN;
                    }
                }
            }
            saveData();

            // Both task counters advance on every call, whichever counter paid for the draw.
            PlayerTask.AddAmount("finishWheel", 1);
            PlayerCashTask.inst.DoChoujiang();
        }

        /// <summary>
        /// A negative count is clamped to 0 before one chance is added, and the result is saved.
        /// </summary>
        public void DoAddTimeFromPlayAd()
        {
            if (timesFromPlayAd < 0)
            {
                timesFromPlayAd = 0;
            }
            timesFromPlayAd ++ ;
            saveData();
        }

        public int GetTimesInfo(out TimeSpan timeUtilReset)
        {
            if (timesFromPlayAd < 0)
            {
                timesFromPlayAd = 0;
            }
            if (times < 0)
            {
                times = 0;
            }
            DateTime timeNow = DateTime.Now;
            // With TIMES_MAX at 0, any times of 0 or more meets times >= TIMES_MAX, so times
            // becomes 0 and resetTime becomes now, which makes timeUtilReset zero.
            if (times >= TIMES_MAX || resetTime <= timeNow)
            {
                times = 0; //重置剩余轮次
                resetTime = timeNow; // 强制刷新开始时间，防止出现负值
            }
            timeUtilReset = resetTime - timeNow;
            return times + timesFromPlayAd;
        }

        private void saveData()
        {
            PlayerPrefs.SetInt("choujiang_timesFromPlayAd", this.timesFromPlayAd);
            PlayerPrefs.SetInt("choujiang_times", this.times);
            PlayerPrefs.SetString("choujiang_resetTime", this.resetTime.ToString());
        }

        private void readData()
        {
            timesFromPlayAd = PlayerPrefs.GetInt("choujiang_timesFromPlayAd", 0);
            if ( timesFromPlayAd < 0 )
            {
                timesFromPlayAd = 0;
            }
            DateTime timeNow = DateTime.Now;
            times = PlayerPrefs.GetInt("choujiang_times", 0);
            resetTime = timeNow;
            // Because TIMES_MAX is 0, no value of times passes both tests, so the else branch sets
            // times to 0 and resetTime stays now.
            if ( times < TIMES_MAX && times >= 0 )
            {
                DateTime.TryParse(PlayerPrefs.GetString("choujiang_resetTime", ""), out resetTime);
                if (resetTime <= timeNow)
                {
                    times = 0;
                    resetTime = timeNow;
                }
            }
            else
            {
                times = 0;
            }
        }
    }
}
