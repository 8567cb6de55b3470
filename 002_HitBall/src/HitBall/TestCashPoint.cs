/*
 * A debug panel that shows and overrides the values behind the cash-point rewards: totals per
 * source, today's endless-mode count, the max balance, the video count, and task ids marked as
 * done. The constructor fills each input with the current value. Each OK button parses its input,
 * refuses a negative result by clearing the field with a tip, and writes the value into
 * PlayerCashPoint.inst through test setters or fields. These writes change the running game state
 * directly.
 */
using FairyGUI;

namespace HitBall{
    public class TestCashPoint: BaseComponent{
        public TestCashPoint(GObject obj) : base(obj){
            // Concatenating with an empty string turns the value into display text.
            GetChild("input1").text = "" + PlayerCashPoint.inst.cashOfUnlockTank.gotTotal;
            GetChild("btnOK1").onClick.Set(onClickOK1);
            
            GetChild("input2").text = "" + PlayerCashPoint.inst.cashOfEndlessModeResult.gotTotal;
            GetChild("btnOK2").onClick.Set(onClickOK2);
            
            GetChild("input3").text = "" + PlayerCashPoint.inst.cashOfEndlessMode.gotTotal;
            GetChild("btnOK3").onClick.Set(onClickOK3);
            
            GetChild("input31").text = "" + PlayerCashPoint.inst.endlessCountToday;
            GetChild("btnOK31").onClick.Set(onClickOK31);

            GetChild("input4").text = "" + PlayerCashPoint.inst.cashOfNormalMode.gotTotal;
            GetChild("btnOK4").onClick.Set(onClickOK4);

            // The max balance is converted by CashYuan for display and back by CashFen in
            // onClickOK5, so this field is edited in CashYuan's units.
            GetChild("input5").text = "" + PlayerCashPoint.CashYuan(PlayerCashPoint.inst.maxBalance);
            GetChild("btnOK5").onClick.Set(onClickOK5);

            GetChild("input6").text = "" + PlayerCashPoint.inst.videoNums;
            GetChild("btnOK6").onClick.Set(onClickOK6);

            GetChild("input7").text    = "";
            GetChild("btnOK7").onClick.Set(onClickOK7);
            GetChild("btnClear7").onClick.Set(onClickClear7);
        }

        private void onClickOK1(){
            var input = GetChild("input1");
            var value = -1f;
            // TryParse overwrites the -1 seed with whatever the parse yields; only a negative
            // result is refused.
            float.TryParse(input.text, out value);
            if(value < 0){
                input.text = "";
                new TipFloatWin("请输入非负数", -1);
                return;
            }

            PlayerCashPoint.inst.TestSetCashByUnlockTank(value);
            new TipFloatWin("已设置解锁坦克获得的红包总金额", -1);
        }

        private void onClickOK2(){
            var input = GetChild("input2");
            var value = -1f;
            float.TryParse(input.text, out value);
            if(value < 0){
                input.text = "";
                new TipFloatWin("请输入非负数", -1);
                return;
            }

            PlayerCashPoint.inst.TestSetCashByEndlessModeResult(value);
            new TipFloatWin("已设置无尽模式新纪录结算获得的红包总金额", -1);
        }

        private void onClickOK3(){
            var input = GetChild("input3");
            var value = -1f;
            float.TryParse(input.text, out value);
            if(value < 0){
                input.text = "";
                new TipFloatWin("请输入非负数", -1);
                return;
            }

            PlayerCashPoint.inst.TestSetCashByEndlessMode(value);
            new TipFloatWin("已设置无尽模式小关过关获得的红包总金额", -1);
        }

        private void onClickOK31(){
            var input = GetChild("input31");
            // The daily count is whole, so it is parsed as int.
            var value = -1;
            int.TryParse(input.text, out value);
            if(value < 0){
                input.text = "";
                new TipFloatWin("请输入非负数", -1);
                return;
            }

            PlayerCashPoint.inst.TestSetChangceOfEndlessMode(value);
            new TipFloatWin("已设置今日领取次数", -1);
        }

        private void onClickOK4(){
            var input = GetChild("input4");
            var value = -1f;
            float.TryParse(input.text, out value);
            if(value < 0){
                input.text = "";
                new TipFloatWin("请输入非负数", -1);
                return;
            }

            PlayerCashPoint.inst.TestSetCashByNormalMode(value);
            new TipFloatWin("已设置普通关卡模式过关获得的红包总金额", -1);
        }

        private void onClickOK5(){
            var input = GetChild("input5");
            var value = -1f;
            float.TryParse(input.text, out value);
            if(value < 0){
                input.text = "";
                new TipFloatWin("请输入非负数", -1);
                return;
            }

            // A positive stored balance marks the user lucky and zero marks them not, and the tip
            // reports which.
            PlayerCashPoint.inst.maxBalance = PlayerCashPoint.CashFen(value);
            if(PlayerCashPoint.inst.maxBalance > 0){
                new TipFloatWin("已设置为幸运用户", -1);
            } else{
                new TipFloatWin("已设置为非幸运用户", -1);
            }
        }

        private void onClickOK6(){
            var input = GetChild("input6");
            var value = -1;
            int.TryParse(input.text, out value);
            if(value < 0){
                input.text = "";
                new TipFloatWin("请输入非负数", -1);
                return;
            }

            PlayerCashPoint.inst.videoNums = value;
            new TipFloatWin("已设置观看视频次数", -1);
        }

        private void onClickOK7(){
            var input = GetChild("input7");
            var value = -1;
            int.TryParse(input.text, out value);
            // Ids run from 1 to the number of configured cash tasks; e.g. with 8 tasks, 0 and 9
            // are refused and 1 to 8 accepted.
            if(value < 1 || value > DataConfig.cashTasks.Count){
                input.text = "";
                new TipFloatWin("请输入正确的红包任务ID", -1);
                return;
            }

            // Ids accumulate until onClickClear7 empties the collection.
            GameTest.doneCashTaskIds.Add(value);
            new TipFloatWin("已设置红包任务达成", -1);
        }

        private void onClickClear7(){
            GameTest.doneCashTaskIds.Clear();
            new TipFloatWin("已清除设置的红包任务达成", -1);
        }
    }
}
