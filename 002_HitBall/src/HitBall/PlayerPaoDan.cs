/*
 * Tracks each ammo type, ids 1 to DataConfig.AMMO_COUNT, with its lock flag and whether its unlock
 * tip was shown. It also tracks the ammo in use and an ad-granted ammo id, all stored through
 * GameData. IsCanUnlock compares chapter, diamond and tank thresholds with PlayerData. DoUnlock
 * itself only clears the lock, saves, and reports the tandem unlock to PlayerTask.
 */
using System.Collections.Generic;

namespace HitBall
{
public class PlayerPaoDan
{
    public class Info
    {
        public int id;
        public DOPaoDan paoDan;
        public bool haveGiveTip;
        public bool isLocked;

        public Info(int id)
        {
            this.id = id;
            this.paoDan = DataConfig.GetPaoDan(id);
            this.haveGiveTip = false;

            // readData also forces id 1 unlocked, whatever was stored.
            this.isLocked = id > 1 ? true : false;  // 设定为初始解锁的炮弹星星
        }
    }

    public const int ID_TANDEM = 5;

    private static PlayerPaoDan _inst;

    public List<Info> infos = new List<Info>();

    private int _usingPaoDanId_AD = -1;
    public int usingPaoDanId_AD
    {
        get { return _usingPaoDanId_AD; }
        // Values outside 1 to infos.Count become -1.
        set { _usingPaoDanId_AD = value >= 1 && value <= infos.Count ? value : -1; saveData(); }
    }
    public void ClearPaoDan_AD()
    {
        usingPaoDanId_AD = -1;
        saveData();
    }

    public int usingPaoDanId
    {
        get { return _usingPaoDanId; }
        // Unlike the ad id, any value is accepted here unchecked.
        set { _usingPaoDanId = value; saveData(); }
    }

    /// <summary>
    /// Public backing field; writing it directly skips saveData.
    /// </summary>
    public int _usingPaoDanId = 1;



    private PlayerPaoDan()
    {
        infos = new List<Info>();
        for (int i = 1; i <= DataConfig.AMMO_COUNT; i++)
        {
            Info inf = new Info(i);
            infos.Add(inf);
        }

        readData();
    }

    public static PlayerPaoDan inst
    {
        get
        {
            if (_inst == null) _inst = new PlayerPaoDan();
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
    /// First entry, in list order, that is locked, untipped and whose requirements are now met, or
    /// null.
    /// </summary>
    public Info GetTipCanUnlock()
    {
        foreach (Info inf in infos)
        {
            if (inf.isLocked == true && inf.haveGiveTip == false && IsCanUnlock(inf))
                return inf;
        }

        return null;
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


    public bool IsCanUnlock(Info inf)
    {
        // All three must hold. Example: needing chapter 20, 100 diamonds and tank 5, a player at
        // chapter 25 with 100 diamonds and tank 4 gets false.
        if (PlayerData.me.finishChapter >= inf.paoDan.unlock_need_chapter
            && PlayerData.me.diamond.LitterThan((ulong)inf.paoDan.unlock_need_diamond) == false
            && PlayerData.me.unlockTankId >= inf.paoDan.unlock_need_tankLevel   // 目前可看到的炮筒Id
            )
        {
            return true;
        }
        return false;
    }
    public void DoGiveTip(int id)
    {
        foreach (Info inf in infos)
        {
            if (inf.id == id)
            {
                inf.haveGiveTip = true;
                saveData();
            }
        }
    }
    public void DoUnlock(int id)
    {
        // Unknown ids do nothing. Each call for ID_TANDEM adds 1 to the "unlockTandem" task, even
        // if the ammo was already unlocked.
        foreach (Info inf in infos)
        {
            if (inf.id == id)
            {
                inf.isLocked = false;
                saveData();

                if (id == ID_TANDEM)
                    PlayerTask.AddAmount("unlockTandem", 1);
            }
        }
    }

    private void saveData()
    {
        GameData.SetInt("paodan_usingPaoDanId", usingPaoDanId);
        GameData.SetInt("paodan_usingPaoDanId_AD", usingPaoDanId_AD);

        foreach (Info inf in infos)
        {
            GameData.SetBool("paodan_haveGiveTip_" + inf.id, inf.haveGiveTip);
            GameData.SetBool("paodan_isLocked_" + inf.id, inf.isLocked);
        }
    }
    private void readData()
    {

        _usingPaoDanId = GameData.GetInt("paodan_usingPaoDanId", 1);
        _usingPaoDanId_AD = GameData.GetInt("paodan_usingPaoDanId_AD", -1);

        foreach (Info inf in infos)
        {
            // When nothing is stored, no tip counts as given, including for id 1.
            inf.haveGiveTip = GameData.GetBool("paodan_haveGiveTip_" + inf.id, false);
            if(inf.id == 1)
                inf.isLocked =false;
            else
                inf.isLocked = GameData.GetBool("paodan_isLocked_" + inf.id, true);
        }
    }

}

}// end of namespace
