/*
 * Gates a feature on player level. At or above needLevel it runs onYes. Below it, it shows a
 * floating tip built from the "fmtNeedUserLevel" format and the required level, then runs onNo.
 * Either callback may be null.
 */
using DG.Tweening;
using UnityEngine;

namespace HitBall
{
    public class FuncUtils
    {
        /// <summary>
        /// 等级检测
        /// </summary>
        /// <param name="needLevel">需要的等级</param>
        /// <param name="onYes">满足等级</param>
        /// <param name="onNo">不满足等级</param>
        public static void CheckIsOpenByUserLevel(int needLevel, Callback onYes = null, Callback onNo = null)
        {
            if (PlayerData.me.level >= needLevel)
            {
                if (onYes != null)
                    onYes();
            }
            else
            {
                new TipFloatWin(string.Format(GameStrings.Get("fmtNeedUserLevel"), needLevel), -1f);
                if (onNo != null)
                    onNo();
            }
        }
    }
}
