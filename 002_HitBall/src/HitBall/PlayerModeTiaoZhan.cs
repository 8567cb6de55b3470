/*
 * Manages the daily challenge mode: TIMES_MAX_PER_DAY attempts, the best score for the current
 * day, and a reset time shown to the player, all stored in PlayerPrefs. The new-day reset lives in
 * GetTimesInfo and DoTiaoZhanEnd, and readData calls GetTimesInfo so the reset also applies on
 * load. Finishing a challenge reports progress to PlayerTask and PlayerCashTask.
 */
using System;
using UnityEngine;

namespace HitBall
{
public class PlayerModeTiaoZhan
{
    public const int NEED_USER_LEVEL = 5;
    public const uint PRICE_DIAMONDS = 15;      // 付费获取一次试玩
    public const uint FUHUO_LIMIT = 1;
    public const int TIMES_MAX_PER_DAY = 2;
    public const int CHAPTER_COUNT = 20;
    public const float FAIL_AWARD_RATE = 0.6f;

    /// <summary>
    /// Two hours; each start pushes resetTime this far ahead.
    /// </summary>
    public static readonly TimeSpan RESET_SPAN = new TimeSpan(2, 0, 0);

    public int chapterScore
    {
        get;
        private set;
    }

    private int times = TIMES_MAX_PER_DAY;
    private DateTime currDate = DateTime.Today;
    private DateTime resetTime = DateTime.Now;

    private static PlayerModeTiaoZhan _inst;

    private PlayerModeTiaoZhan()
    {
        readData();
    }
    public static PlayerModeTiaoZhan inst
    {
        get
        {
            if (_inst == null)
                _inst = new PlayerModeTiaoZhan();
            return _inst;
        }
    }

    /// <summary>
    /// An attempt is used and the reset time moved only while attempts remain; state is saved
    /// either way.
    /// </summary>
    public void DoTiaoZhanStart()
    {
        if (times > 0)
        {
            --times;
            resetTime = DateTime.Now + RESET_SPAN;
        }
        saveData();
    }
    public void DoTiaoZhanEnd(int score)
    {
        // The day check comes first, so yesterday's best is cleared before comparing: yesterday
        // 500 and today 300 leaves 300.
        if (currDate < DateTime.Today)
        {   // 是新的一天了
            times = TIMES_MAX_PER_DAY;
            resetTime = DateTime.Now;
            currDate = DateTime.Today;

            chapterScore = 0;

            saveData();
        }

        if (chapterScore < score)
        {
            chapterScore = score;
        }
        saveData();

        PlayerTask.AddAmount("finishChallenge", 1);
        PlayerCashTask.inst.DoStageTZ();
    }

    /// <summary>
    /// Returns attempts left and the time until resetTime. Only a change of date restores attempts.
    /// Once attempts are used up on the same day, resetTime is set to now, so the span becomes
    /// zero. Example: one start at 10:00 leaves 1 attempt and about two hours.
    /// </summary>
    public int GetTimesInfo(out TimeSpan timeUtilReset)
    {
        if (currDate < DateTime.Today)
        {   // 是新的一天了
            times = TIMES_MAX_PER_DAY;
            resetTime = DateTime.Now;
            chapterScore = 0;
            currDate = DateTime.Today;

            saveData();
        }
        else if (times <= 0)
        {   // 是当天，且没有次数了
            times = 0;    // 防止意外
            resetTime = DateTime.Now;
            saveData();
        }
        timeUtilReset = resetTime - DateTime.Now;
        return times;
    }

    private void saveData()
    {
        PlayerPrefs.SetInt("tiaozhan_times", times);
        PlayerPrefs.SetInt("tiaozhan_chapterScore", chapterScore);
        PlayerPrefs.SetString("tiaozhan_currDate", currDate.ToString());
        PlayerPrefs.SetString("tiaozhan_resetTime", resetTime.ToString());
    }
    private void readData()
    {
        times = PlayerPrefs.GetInt("tiaozhan_times", TIMES_MAX_PER_DAY);
        chapterScore = PlayerPrefs.GetInt("tiaozhan_chapterScore", 0);
        currDate = DateTime.Today;
        resetTime = DateTime.Now;

        if (!DateTime.TryParse(PlayerPrefs.GetString("tiaozhan_currDate", ""), out currDate))
        {
            currDate = DateTime.Today;
        }
        if (!DateTime.TryParse(PlayerPrefs.GetString("tiaozhan_resetTime", ""), out resetTime))
        {
            resetTime = DateTime.Now;
        }

        TimeSpan timeUntilReset;
        // Applies any pending new-day reset right after loading.
        GetTimesInfo(out timeUntilReset);
    }
}
}// end of namespace
