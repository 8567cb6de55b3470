/*
 * Tracks which tutorial guides the player has finished and stores each one through GameData under
 * the key "guide" plus its id. The lazily created singleton loads ids 1 to GUID_COUNT on first
 * access, defaulting to not done. SetGuideDone marks a guide and saves at once. GetNextGuideMain
 * and GetGuideBattle pick the next unfinished guide for the main scene or a battle, and
 * CheckNextGuide raises "GUIDE_NEXT" for listeners. An id missing from the dictionary is treated
 * as done everywhere.
 */
using System.Collections.Generic;
namespace HitBall
{
public class PlayerGuide
{

    public const int GUIDE_NONE =                       0;


    // 主场景
    public const int GUIDE_MAIN_START_GAME =            1;
    public const int GUIDE_MAIN_BUY_TANK =              2;
    public const int GUIDE_MAIN_MERGE_TANKS =           3;
    public const int GUIDE_MAIN_SELL_TANK =             4;
    public const int GUIDE_MAIN_START_ENDLESS_GAME =    17;

    // 研究所
    public const int GUIDE_MAIN_LAB_OPEN =              14;
    public const int GUIDE_MAIN_LAB_ACTIVATE =          15;
    public const int GUIDE_MAIN_LAB_TASK =              16;

    // 战斗场景
    public const int GUIDE_BATTLE_GOAL_INTRO =          5;
    public const int GUIDE_BATTLE_SHOOT_AMMO =          6;
    public const int GUIDE_BATTLE_USE_SKILL =           7;
    public const int GUIDE_BATTLE_SHOOT_TRICKS =        8;  // 连击
    public const int GUIDE_BATTLE_SHOOT_BOMB =          9;  // 炸弹
    public const int GUIDE_BATTLE_AMMO_TRIAL_2 =        10; // 橙色星星子弹试用
    public const int GUIDE_BATTLE_AMMO_TRIAL_3 =        11; // 绿色十字星子弹试用
    public const int GUIDE_BATTLE_AMMO_TRIAL_4 =        12; // 紫色螺旋星子弹试用
    public const int GUIDE_BATTLE_AMMO_TRIAL_5 =        13; // 白色十字星子弹试用

    /// <summary>
    /// Bounds the load and save loops, which cover ids 1 to 17, so a guide id above 17 would never
    /// be loaded or saved.
    /// </summary>
    public const int GUID_COUNT =                       17;

    // 引导章
    private const int GUIDE_CHAPTER_GOAL_INTRO =          1;
    private const int GUIDE_CHAPTER_SHOOT_AMMO =          1;
    private const int GUIDE_CHAPTER_USE_SKILL =           0;
    private const int GUIDE_CHAPTER_SHOOT_TRICKS =        56;
    private const int GUIDE_CHAPTER_SHOOT_BOMB =          75;
    private const int GUIDE_CHAPTER_AMMO_TRIAL_2 =        13;   // 橙色星星子弹试用
    private const int GUIDE_CHAPTER_AMMO_TRIAL_3 =        48;   // 绿色十字星子弹试用
    private const int GUIDE_CHAPTER_AMMO_TRIAL_4 =        115;  // 紫色螺旋星子弹试用
    private const int GUIDE_CHAPTER_AMMO_TRIAL_5 =        136;  // 白色十字星子弹试用
    
    private static PlayerGuide _inst;

    private PlayerGuide()
    {
    }

    /// <summary>
    /// First access reads storage, so afterwards every id from 1 to 17 is a key in guides.
    /// </summary>
    public static PlayerGuide inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = new PlayerGuide();
                _inst.readData();
            }
            return _inst;
        }
    }

    public Dictionary<int, bool> guides = new Dictionary<int, bool>();

    public void SetGuideDone(int guideId)
    {
        guides[guideId] = true;

        // Finishing the goal intro also closes the start-game guide, so GetNextGuideMain moves on
        // to buying a tank.
        if (guideId == GUIDE_BATTLE_GOAL_INTRO)       // 开始第一场战斗后，新手任务一完成
            guides[GUIDE_MAIN_START_GAME] = true;

        saveData();
    }

    /// <summary>
    /// Returns the first unfinished main guide in the fixed order below. Lab guides are considered
    /// only after all five main guides are done, while the robot lab is still locked and the player
    /// has reached PlayerLab.NEED_LEVEL. Example: main guides done, level 5, robot locked, LAB_OPEN
    /// done gives 15.
    /// </summary>
    public int GetNextGuideMain()
    {
        int[] arr = new int[] { 
            GUIDE_MAIN_START_GAME,
            GUIDE_MAIN_BUY_TANK,
            GUIDE_MAIN_MERGE_TANKS,
            GUIDE_MAIN_SELL_TANK,
            GUIDE_MAIN_START_ENDLESS_GAME,
        };
        foreach (var a in arr)
        {
            if (isGuideDone(a) == false)
                return a;
        }

        if (PlayerLab.Robot.isLocked && HitBall.PlayerData.me.level >= PlayerLab.NEED_LEVEL)
        {
            int[] arrLab = new int[] { 
                    GUIDE_MAIN_LAB_OPEN,
                    GUIDE_MAIN_LAB_ACTIVATE,
                    GUIDE_MAIN_LAB_TASK,
                };
            foreach (var a in arrLab)
            {
                if (isGuideDone(a) == false)
                    return a;
            }
        }
            
        return GUIDE_NONE;
    }

    // chapterId从1开始，和Chapter.id 不同
    public int GetGuideBattle(int chapterId, bool isSkillEnergyFull)
    {
        int[] arrGuides = new int[] { 
            GUIDE_BATTLE_SHOOT_AMMO, 
            GUIDE_BATTLE_SHOOT_BOMB, 
            GUIDE_BATTLE_AMMO_TRIAL_2, 
            GUIDE_BATTLE_AMMO_TRIAL_3,
            GUIDE_BATTLE_AMMO_TRIAL_4,
            GUIDE_BATTLE_AMMO_TRIAL_5,
        };
        int[] arrChapterIndices = new int[] { 
            GUIDE_CHAPTER_SHOOT_AMMO, 
            GUIDE_CHAPTER_SHOOT_BOMB, 
            GUIDE_CHAPTER_AMMO_TRIAL_2, 
            GUIDE_CHAPTER_AMMO_TRIAL_3,
            GUIDE_CHAPTER_AMMO_TRIAL_4,
            GUIDE_CHAPTER_AMMO_TRIAL_5,
        };
        for (int i = 0; i < arrGuides.Length; i++)
        {
            if (arrChapterIndices[i] == chapterId && isGuideDone(arrGuides[i]) == false)
                return arrGuides[i];
        }

        if (isSkillEnergyFull)
        {
            if (isGuideDone(GUIDE_BATTLE_USE_SKILL) == false)
                return GUIDE_BATTLE_USE_SKILL;
        }

        return GUIDE_NONE;
    }

    public bool isGuideDone(int guideId)
    {
        // After readData fills ids 1 to 17, this branch is hit only for other ids; for example,
        // GUIDE_NONE (0) counts as done.
        if (guides.ContainsKey(guideId) == false)        // 如果不包含，则认为通过。
            return true;
        return guides[guideId];
    }

    private void saveData()
    {
        // Only ids already present in the dictionary are written, so an id outside 1 to 17 set
        // through SetGuideDone stays in memory only.
        for (int i = 1; i <= GUID_COUNT; i++)
        {
            if (guides.ContainsKey(i))
                GameData.SetBool("guide" + i, guides[i]);
        }
    }
    private void readData()
    {
        for (int i = 1; i <= GUID_COUNT; i++)
        {
            guides[i] = GameData.GetBool("guide" + i, false);   // 默认都是false
        }
    }
    /// <summary>
    /// With no arguments the event is always raised. Otherwise it is raised once, as soon as one
    /// listed id is known and not yet done. Unknown ids are skipped. Reading inst here may trigger
    /// the first load from storage.
    /// </summary>
    public static void CheckNextGuide(params int[] nextGuideId)
    {
        if (nextGuideId == null || nextGuideId.Length == 0)
        {
            EventManager.GetInstance.DispatchEvent("GUIDE_NEXT", null);
            return;
        }

        for (int i = 0; i < nextGuideId.Length; ++i)
        {
            if (inst.guides.ContainsKey(nextGuideId[i]) == true && inst.guides[nextGuideId[i]] == false)
            {
                EventManager.GetInstance.DispatchEvent("GUIDE_NEXT", null);
                return;
            }
        }
    }

}
}// end of namespace
