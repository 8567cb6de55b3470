/*
 * Tracks the player's LvCheng entries with ids 1 to DataConfig.LV_CHENG_COUNT. Each entry has a
 * lock state worked out live from the chapters finished, and a flag for whether its unlock tip was
 * shown. The class also stores a random-choice flag, the id in use and an ad-granted id. The
 * singleton builds entries and then reads stored values from GameData. Every setter and tip change
 * saves the whole state at once.
 */
using System.Collections.Generic;
namespace HitBall
{
public class PlayerLvCheng
{
    public class Info
    {
        public int id;
        public DOLvCheng lvCheng;
        /// <summary>
        /// Computed on each read and never stored. Id 1 is always unlocked. Example: finishChapter
        /// 10 against unlock_level 12 means locked.
        /// </summary>
        public bool isLocked { get { return id > 1 && HitBall.PlayerData.me.finishChapter < lvCheng.unlock_level; } }
        public bool haveGiveTip;

        public Info(int id)
        {
            this.id = id;
            lvCheng = DataConfig.GetLvCheng(id);
            // Id 1 is never locked, so its tip counts as already given; readData uses the same
            // default.
            haveGiveTip = id > 1 ? false : true;
        }
    }

    private static PlayerLvCheng _inst;

    public const int ID_COASTAL_ISLAND = 5;

    public List<Info> infos = new List<Info>();

    private PlayerLvCheng()
    {
        infos = new List<Info>();
        for (int i = 1; i <= DataConfig.LV_CHENG_COUNT; i++)
        {
            infos.Add(new Info(i));
        }

        readData();
    }

    public static PlayerLvCheng inst
    {
        get
        {
            if (_inst == null) _inst = new PlayerLvCheng();
            return _inst;
        }
    }

    public Info GetInfo(int id)
    {
        foreach (Info inf in infos)
        {
            if (inf.id == id)
                return inf;
        }
        return null;
    }

    /// <summary>
    /// First entry, in list order, that is now unlocked but whose tip has not been shown, or null.
    /// </summary>
    public Info GetTipUnlock()
    {
        foreach (Info inf in infos)
        {
            if (inf.isLocked == false && inf.haveGiveTip == false)
                return inf;
        }
        return null;
    }
    public List<int> GetAllUnlock()
    {
        List<int> ret = new List<int>();
        foreach (Info inf in infos)
        {
            if (inf.isLocked == false)
                ret.Add(inf.id);
        }
        return ret;
    }
    public List<int> GetAllLocked()
    {
        List<int> ret = new List<int>();
        foreach (Info inf in infos)
        {
            if (inf.isLocked == true)
                ret.Add(inf.id);
        }
        return ret;
    }
    /// <summary>
    /// Unlike isLocked, this has no special case for id 1, so the two disagree only for id 1 while
    /// finishChapter is below its unlock_level.
    /// </summary>
    public bool IsUnlock(Info inf)
    {
        if (HitBall.PlayerData.me.finishChapter >= inf.lvCheng.unlock_level)
            return true;
        return false;
    }

    /// <summary>
    /// Unknown ids do nothing. The tip flag is not checked first, so each call for id 5 adds 1 to
    /// the "unlockCoastalIsland" task again.
    /// </summary>
    public void DoGiveTip(int id)
    {
        foreach (Info inf in infos)
        {
            if (inf.id == id)
            {
                inf.haveGiveTip = true;
                saveData();

                if (id == PlayerLvCheng.ID_COASTAL_ISLAND)
                    PlayerTask.AddAmount("unlockCoastalIsland", 1);
            }
        }
    }

    /// <summary>
    /// The field starts true, but readData defaults to false when nothing is stored.
    /// </summary>
    private bool _isRandom = true;
    public bool isRandom
    {
        get { return _isRandom; }
        set { _isRandom = value;saveData(); }
    }

    private int _usingId_AD = -1;
    public int usingId_AD
    {
        get { return _usingId_AD; }
        // Same rule as the other ad ids: values outside 1 to infos.Count become -1.
        set { _usingId_AD = value >= 1 && value <= infos.Count ? value : -1; saveData(); }
    }
    public void ClearUsingId_AD()
    {
        usingId_AD = -1;
        saveData();
    }

    private int _usingId = 1;
    public int usingId
    {
        get { return _usingId; }
        set { _usingId = value ; saveData(); }
    }

    private void saveData()
    {
        GameData.SetBool("lvCheng_isRandom", isRandom);
        GameData.SetInt("lvCheng_usingId", usingId);
        GameData.SetInt("lvCheng_usingId_AD", usingId_AD);

        foreach (Info inf in infos)
        {
            GameData.SetBool("lvCheng_haveGiveTip_" + inf.id, inf.haveGiveTip);
        }
    }
    private void readData()
    {
        _isRandom = GameData.GetBool("lvCheng_isRandom", false);

        _usingId = GameData.GetInt("lvCheng_usingId", 1);
        _usingId_AD = GameData.GetInt("lvCheng_usingId_AD", -1);

        foreach (Info inf in infos)
        {
            // When nothing is stored, only id 1 counts as already tipped.
            inf.haveGiveTip = GameData.GetBool("lvCheng_haveGiveTip_" + inf.id, inf.id <= 1);
        }
    }
}

}// end of namespace
