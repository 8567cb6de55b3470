/*
 * Counts endless-mode plays per day against TIMES_MAX_PER_DAY and keeps the best score, storing
 * both in PlayerPrefs. A new day is detected by comparing lastDay with today, both on load and in
 * GetTimesLeftToday, and resets the count.
 */
using System;
using UnityEngine;

namespace HitBall
{
public class PlayerModeEndless
{

    public const int NEED_USER_LEVEL = 0;
    public const uint FUHUO_LIMIT = 1;
    public const int TIMES_MAX_PER_DAY = 6;

    public int chapterScore
    {
        get;
        private set;
    }

    private int timesUsedToday = 0;

    private DateTime lastDay = DateTime.Today;

    private static PlayerModeEndless _inst;

    private PlayerModeEndless()
    {
        readData();
    }
    public static PlayerModeEndless inst
    {
        get
        {
            if (_inst == null)
                _inst = new PlayerModeEndless();
            return _inst;
        }
    }

    /// <summary>
    /// Does not check the daily limit itself, so the count can pass 6; GetTimesLeftToday clamps the
    /// result.
    /// </summary>
    public void DoModeStart()
    {
        ++timesUsedToday;
        lastDay = DateTime.Today;
        saveData();
    }
    /// <summary>
    /// Keeps only the highest score ever reached; a lower score just re-saves.
    /// </summary>
    public void DoModeEnd(int score)
    {
        if (chapterScore < score)
        {
            chapterScore = score;
        }
        saveData();
    }

    /// <summary>
    /// Example: 4 plays used gives 2 left; 7 used gives -1, which is returned as 0.
    /// </summary>
    public int GetTimesLeftToday()
    {
        if (lastDay < DateTime.Today)
        {
            timesUsedToday = 0;
            lastDay = DateTime.Today;
        }

        int left = TIMES_MAX_PER_DAY - timesUsedToday;
        if (left >= 0)
        {
            return left;
        }



        return 0;
    }

    private void saveData()
    {
        PlayerPrefs.SetInt("endless_chapterScore", chapterScore);
        PlayerPrefs.SetInt("endless_timesUsedToday", timesUsedToday);
        // lastDay is stored as text and parsed back in readData. If parsing fails, the day's count
        // is reset.
        PlayerPrefs.SetString("endless_lastDay", lastDay.ToString());
    }
    private void readData()
    {
        chapterScore = PlayerPrefs.GetInt("endless_chapterScore", 0);

        timesUsedToday = PlayerPrefs.GetInt("endless_timesUsedToday", 0);

        if (!DateTime.TryParse(PlayerPrefs.GetString("endless_lastDay", ""), out lastDay))
        {
            timesUsedToday = 0;
            lastDay = DateTime.Today;
            return;
        }

        if (lastDay < DateTime.Today)
        {
            timesUsedToday = 0;
            lastDay = DateTime.Today;
        }
    }
}

}// end of namespace
