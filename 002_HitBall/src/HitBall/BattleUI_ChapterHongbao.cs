/*
 * Shows the endless-mode cash reward panel in battle and tells the player how many more chapters
 * they need before they can get cash. The constructor shows either the overseas or the domestic
 * withdraw button and sets the first visibility. refresh recomputes the tip each time it is
 * called. The panel is hidden whenever the player has no further cash reward to claim.
 */
using DG.Tweening;
using FairyGUI;
using UnityEngine;


namespace HitBall
{
    public class BattleUI_ChapterHongbao : BaseComponent
    {
        GLabel tip;

        /// <summary>
        /// Reads the player's endless-mode cash result each time it is used, so it reflects the
        /// state at the moment of the call.
        /// </summary>
        public bool canGetCash => PlayerCashPoint.inst.cashOfEndlessModeResult.haveNext();

        public BattleUI_ChapterHongbao(GObject obj) : base(obj)
        {
            GetChild("btnTixianHw").visible = GameCtrl.isOverSeaVersion;
            GetChild("btnTixian").visible = !GameCtrl.isOverSeaVersion;
            tip = GetChild("tip").asLabel;
            SetVisible(canGetCash);
        }

        public void refresh(int currChapterIndex, bool isNewScore)
        {
            if (!canGetCash)
            {
                SetVisible(false);
                return;
            }
            // A new score from chapter 3 on needs no more chapters. Every other case shows how
            // many chapters remain.
            if (isNewScore && currChapterIndex >= 3)
                tip.title = GameStrings.Get("fmtTipNoChapterNeeded");
            else
            {
                // The target is one past the recorded chapter score, but never below chapter 3.
                // For example, a score of 4 at chapter 2 gives a target of 5, so the tip shows 3.
                // A score of 0 at chapter 1 gives a target of 3, so it shows 2. The difference is
                // not clamped, so a chapter past the target shows zero or a negative count.
                int chapterIndexNeeded = Mathf.Max(PlayerModeEndless.inst.chapterScore + 1, 3);
                tip.title = string.Format(GameStrings.Get("fmtTipChapterNeeded"), chapterIndexNeeded - currChapterIndex);
            }

            SetVisible(true);
        }
    }
}
