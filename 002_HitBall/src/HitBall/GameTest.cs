/*
 * Holds static test state: a display flag, a selected chapter and a selected tank that each keep
 * their id only when it is in range, and a set of task ids marked done for the current level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
    public class GameTest
    {
        public static bool showFpsAndGoalCount = false;
        // 选中章节
        public static bool isSelectedChapter = false;
        public static int selectedChapterId = 0;
        public static void SaveSelectedChapter(bool isSel, int chapterId)
        {
            // An out-of-range id clears both the flag and the id, whatever isSel was, so chapter 0
            // gives false and 0.
            if(IsValidChapterId(chapterId))
            {
                selectedChapterId = chapterId;
                isSelectedChapter = isSel;
            }
            else
            {
                isSelectedChapter = false;
                selectedChapterId = 0;
            }
        }
        public static bool IsValidChapterId(int id)
        {
            // Valid ids run from 1 to DataConfig.CHAPTER_COUNT inclusive.
            return id > 0 && id <= DataConfig.CHAPTER_COUNT;
        }

        // 选中炮台
        public static bool isSelectedTank = false;
        public static int selectedTankId = 0;
        public static void SaveSelectedTank(bool isSel, int tankId)
        {
            if(IsValidTankId(tankId))
            {
                selectedTankId = tankId;
                isSelectedTank = isSel;
            }
            else
            {
                isSelectedTank = false;
                selectedTankId = 0;
            }
        }
        public static bool IsValidTankId(int id)
        {
            // Valid ids run from 1 to DataConfig.TANK_ID_MAX inclusive.
            return id > 0 && id <= DataConfig.TANK_ID_MAX;
        }

        // 标记本关卡已经完成的冲刺任务
        public static HashSet<int> doneCashTaskIds = new HashSet<int>();
    }
}
