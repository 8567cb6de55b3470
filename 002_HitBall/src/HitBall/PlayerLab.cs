/*
 * Holds the player's lab state: one Info per configured lab with its lock flag, plus the lab in
 * use, a lab id granted by an ad, the lab being researched and an energy-bottle count. The
 * singleton builds Info entries from DataConfig.labs and then overlays stored values from
 * GameData. Each change saves all state and, for lab changes, raises "LAB_USING_UPDATED". Research
 * runs as a PlayerTask: SetDoingId starts or restores it for a locked lab, and ActivateId finishes
 * it and unlocks the lab.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
public class PlayerLab
{
    public class Info
    {
        public int id;
        public DOLab lab;
        public bool isLocked;
        public Info(int id)
        {
            this.id = id;
            lab = HitBall.DataConfig.GetLab(id);
            // Only id 1 starts unlocked; readData replaces this default with any stored value.
            isLocked = id > 1 ? true : false;
        }
    }

    public static int NEED_LEVEL = 5;
    public static int ID_ROBOT = 2;

    public List<PlayerLab.Info> infos = new List<Info>();

    private int _usingId_AD = -1;
    public int usingId_AD   
    {
        get { return _usingId_AD; }
        // The range check uses the list count, not the ids present: with 3 labs, 2 is kept and 0
        // or 4 becomes -1.
        set { _usingId_AD = value >= 1 && value <= infos.Count ? value : -1; saveData(); EventManager.GetInstance.DispatchEvent("LAB_USING_UPDATED");     }
    }
    public void ClearUsingId_AD()
    {
        usingId_AD = -1;
        saveData();
        EventManager.GetInstance.DispatchEvent("LAB_USING_UPDATED");
    }

    public int usingId
    {
        get;
        private set;
    }

    public int doingId
    {
        get;
        private set;
    }
    
    private int _energyBottles = 0;

    public int energyBottles
    {
        get { return _energyBottles; }
        set
        {
            _energyBottles = value;
            saveData();
            EventManager.GetInstance.DispatchEvent("PLAYER_ENERGY_BOTTLES_UPDATED");
        }
    }

    private PlayerLab()
    {
        infos = new List<Info>();
        foreach (KeyValuePair<int, DOLab> kv in HitBall.DataConfig.labs)
        {
            infos.Add(new Info(kv.Value.id));
        }

        readData();
    }

    private static PlayerLab _inst;
    public static PlayerLab inst
    {
        get
        {
            if (_inst == null) _inst = new PlayerLab();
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
    /// Lab entry with id 2, or null if the configuration has no such lab; PlayerGuide uses its lock
    /// state to decide on lab guides.
    /// </summary>
    public static Info Robot
    {
        get { return inst.GetInfo(ID_ROBOT); }
    }

    public void SetUsingId(int id)
    {
        Info inf = GetInfo(id);
        // Unknown or still-locked labs are ignored without any event.
        if (inf == null || inf.isLocked == true)
            return;

        usingId = id;
        saveData();
        EventManager.GetInstance.DispatchEvent("LAB_USING_UPDATED");
    }

    public void SetDoingId(int id)
    {
        Info inf = GetInfo(id);
        // Only locked labs can be researched. Choosing the lab already in progress restores its
        // task instead of restarting it, and saves nothing.
        if (inf == null || inf.isLocked == false)
            return;

        if (doingId == id)
        {
            HitBall.PlayerTask.Restore();
            return;
        }

        doingId = id;
        HitBall.PlayerTask.Start();
        saveData();
        EventManager.GetInstance.DispatchEvent("LAB_USING_UPDATED");
    }

    /// <summary>
    /// Precondition: id must exist in infos, since the lookup result is used unchecked. doingId 0
    /// means no research is in progress, and the newly unlocked lab becomes the one in use.
    /// </summary>
    public void ActivateId(int id)
    {
        Info inf = GetInfo(id);
        inf.isLocked = false;

        HitBall.PlayerTask.Finish();
        doingId = 0;
        usingId = id;

        saveData();
        EventManager.GetInstance.DispatchEvent("LAB_ACTIVATED");

        EventManager.GetInstance.DispatchEvent("LAB_USING_UPDATED");
    }

    private void saveData()
    {
        GameData.SetInt("lab_usingId", usingId);
        GameData.SetInt("lab_usingId_AD", usingId_AD);
        GameData.SetInt("lab_doingId", doingId);
        GameData.SetInt("lab_energyBottles", energyBottles);

        foreach (Info inf in infos)
        {
            GameData.SetBool("lab_isLock" + inf.id, inf.isLocked);
        }
    }
    private void readData()
    {
        // Backing fields are assigned directly, so loading neither saves nor raises events. Lock
        // flags keep their constructor defaults when nothing is stored.
        _energyBottles = GameData.GetInt("lab_energyBottles", 0);
        usingId = GameData.GetInt("lab_usingId", 1);
        _usingId_AD = GameData.GetInt("lab_usingId_AD", -1);
        doingId = GameData.GetInt("lab_doingId", 0);

        foreach (Info inf in infos)
        {
            inf.isLocked = GameData.GetBool("lab_isLock" + inf.id, inf.isLocked);
        }

        // A positive doingId means research was in progress when last saved, so its task is
        // resumed.
        if (doingId > 0)
            HitBall.PlayerTask.Restore();
    }
}


}// end of namespace
