/*
 * Opens the last-chapter window with no open or close animation and plays its "show" transition,
 * then hands the "pic" child to the chapter state's LastChapterAnim, with Close as the callback
 * for when it ends.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall
{
	public class BattleLastChapterWin : BaseWindow
    {
        private BattleUI_ChapterState chapterInfo;

        public BattleLastChapterWin(BattleUI_ChapterState chapterInfo)
        {
            this.chapterInfo = chapterInfo;
            createUI("HitBall", "BattleLastChapterWinUI", onUIComlete, showOpenAnimation: false, showCloseAnimation: false, closeByBg: false);
        }

        public void onUIComlete()
        {
            view.GetTransition("show").Play(startAnim);
        }

        private void startAnim()
        {
            try
            {
                chapterInfo.LastChapterAnim(GetChild("pic"), Close);
            }
            catch(System.Exception)
            {
                Debug.Log("提前退出场景。");
                Close();
            }
        }
    }
}
