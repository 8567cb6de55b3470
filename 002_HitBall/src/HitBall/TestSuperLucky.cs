/*
 * A debug panel that resets the activity's used draw count and toggles the static isCheating flag
 * through a checkbox. Being static, the flag keeps its value after the panel closes, and the
 * checkbox is seeded from it on each open.
 */
using FairyGUI;

namespace HitBall{
    public class TestSuperLucky: BaseComponent{
        public static bool isCheating;
        private       GButton chkCheat;

        public TestSuperLucky(GObject obj) : base(obj){
            GetChild("btnReset").onClick.Set(onClickReset);

            chkCheat          = GetChild("chkCheat").asButton;
            chkCheat.onChanged.Set(refreshChkCheat);
            chkCheat.selected = isCheating;
            refreshChkCheat();
        }

        private void onClickReset(){
            // The reset reports success; a false result tells the user to open the activity page
            // first.
            if(SuperLuckyData.TestResetTimeUsed()){
                new TipFloatWin("已重置活动抽奖次数", -1);
            } else{
                new TipFloatWin("请进入活动页后，再使用此功能", -1);
            }
        }

        private void refreshChkCheat(){
            isCheating = chkCheat.selected;
            chkCheat.title = isCheating ? "抽奖次数设置为正常消耗" : "抽奖次数设置为不消耗";
        }
    }
}
