/*
 * A debug panel that edits the player's finished-chapter count and a forced chapter id, and
 * toggles an in-level frame-rate and count display. Each number sits in a TestTextInput: arrows
 * step it, edits colour invalid text red, and nothing is saved until the matching OK button. The
 * finished count goes to PlayerData, while the chapter choice and the display toggle go to
 * GameTest.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall{
    public class TestSelectChapter: BaseComponent{
        private GButton          chkShowFpsAndCount;
        private GButton          chk;
        private TestTextInput    inputFinishChapter;
        private TestTextInput    inputChapterId;

        public TestSelectChapter(GObject obj) : base(obj){
            GetChild("btnOK1").onClick.Set(setFinishChapter);
            GetChild("btnOK2").onClick.Set(saveChapterId);
            inputFinishChapter       = AddComp(new TestTextInput(GetChild("inputFinishChapter"), onFinishChapterPrevious, onFinishChapterNext, onFinishChapterChanged));
            inputFinishChapter.num   = PlayerData.me.finishChapter;
            inputChapterId           = AddComp(new TestTextInput(GetChild("inputChapterId"), onChapterIdPrevious, onChapterIdNext, onChapterIdChanged));
            inputChapterId.num       = GameTest.selectedChapterId;
            GetChild("tip2").text    = $"关卡库ID：[1,{DataConfig.CHAPTER_COUNT}]";
            chk                      = GetChild("chk").asButton;
            chk.selected             = GameTest.isSelectedChapter;
            chkShowFpsAndCount       = GetChild("chkShowFpsAndCount").asButton;
            chkShowFpsAndCount.onChanged.Set(refreshChkShowFpsAndCount);
            chkShowFpsAndCount.selected = GameTest.showFpsAndGoalCount;
            // Called once so GameTest and the title match the checkbox from the start.
            refreshChkShowFpsAndCount();
        }

        private void refreshChkShowFpsAndCount(){
            GameTest.showFpsAndGoalCount = chkShowFpsAndCount.selected;
            chkShowFpsAndCount.title     = string.Format($"关卡内{(chkShowFpsAndCount.selected ? "隐藏" : "显示")}帧率和方块数量");
        }

        private void setFinishChapter(){
            // Saves whatever num parses to; the red colouring is only a hint.
            PlayerData.me.finishChapter = inputFinishChapter.num;
            new TipFloatWin("已保存通过关卡", -1);
        }

        private void onFinishChapterChanged(){
            inputFinishChapter.color = inputFinishChapter.num >= 0 ? Color.white : Color.red;
        }

        private void onFinishChapterPrevious(){
            var value = inputFinishChapter.num - 1;
            // A step below 0 falls back to the saved value; e.g. at 0, Previous gives -1, which is
            // refused, so the field shows PlayerData.me.finishChapter.
            inputFinishChapter.num = value >= 0 ? value : PlayerData.me.finishChapter;
        }

        private void onFinishChapterNext(){
            var value = inputFinishChapter.num + 1;
            // Matters when a negative number was typed: e.g. -5 steps to -4, which is refused and
            // replaced by the saved value.
            inputFinishChapter.num = value >= 0 ? value : PlayerData.me.finishChapter;
        }

        private void onChapterIdChanged(){
            inputChapterId.color = GameTest.IsValidChapterId(inputChapterId.num) ? Color.white : Color.red;
        }

        private void onChapterIdPrevious(){
            var value = inputChapterId.num - 1;
            // A step to an invalid id is ignored, so the field stays put at either end of the
            // range shown in tip2.
            if(GameTest.IsValidChapterId(value)){
                inputChapterId.num = value;
            }
        }

        private void onChapterIdNext(){
            var value = inputChapterId.num + 1;
            if(GameTest.IsValidChapterId(value)){
                inputChapterId.num = value;
            }
        }

        private void saveChapterId(){
            // The checkbox is read only here, so toggling it has no effect until saved.
            GameTest.SaveSelectedChapter(chk.selected, inputChapterId.num);
            new TipFloatWin("已保存指定关卡库设置", -1);
        }
    }
}
