/*
 * Opens the debug window and, once its UI loads, attaches one sub-panel per group of test tools.
 * It also closes itself when a GUIDE_SHOW event arrives.
 */
using FairyGUI;

namespace HitBall{
    public class TestWin: BaseWindow{
        public TestWin(){
            createUI("HitBall", "TestWinUI", onUIComlete);
        }
        
        //////////////////////////////////////////////////

        public void onUIComlete(){
            AddEventListener("GUIDE_SHOW", (o) => { Close(); });
            GetChild("win/btnClose").onClick.Set(Close);
            // Each panel is built from the named child of the loaded UI, so those names must exist
            // in TestWinUI.
            AddComp(new TestAddGoldDiam(GetChild("addGoldDiam")));
            AddComp(new TestSelectChapter(GetChild("selectChapter")));
            AddComp(new TestSelectTank(GetChild("selectTank")));
            AddComp(new TestCashPoint(GetChild("setCashPoint")));
            AddComp(new TestSuperLucky(GetChild("superLucky")));
            AddComp(new TestElse(GetChild("else")));
        }
    }
}
