/*
 * A debug panel that adds gold or diamonds in an amount chosen by its "amount" controller, from
 * one thousand up to 10^18. The controller's page index picks the nums entry directly, so its
 * pages must stay within 0 to 5.
 */
using FairyGUI;

namespace HitBall{
    public class TestAddGoldDiam: BaseComponent{
        private Controller ctrl;
        private LargeNum[] nums = new LargeNum[6];

        public TestAddGoldDiam(GObject obj) : base(obj){
            ctrl    = comp.GetController("amount");
            // Amounts are parsed from comma-grouped strings; each is 1000 times the one before.
            nums[0] = new LargeNum("1,000");
            nums[1] = new LargeNum("1,000,000");
            nums[2] = new LargeNum("1,000,000,000");
            nums[3] = new LargeNum("1,000,000,000,000");
            nums[4] = new LargeNum("1,000,000,000,000,000");
            nums[5] = new LargeNum("1,000,000,000,000,000,000");


            GetChild("btnAddDiam").onClick.Set(onClickAddDiam);
            GetChild("btnAddGold").onClick.Set(onClickAddGold);
        }

        private void onClickAddDiam(){
            PlayerData.me.AddDiamond(nums[ctrl.selectedIndex]);
            new TipFloatWin("已增加钻石", -1);
        }

        private void onClickAddGold(){
            PlayerData.me.AddGold(nums[ctrl.selectedIndex]);
            new TipFloatWin("已增加金币", -1);
        }
    }
}
