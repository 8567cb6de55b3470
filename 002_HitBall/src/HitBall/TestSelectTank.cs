/*
 * A debug panel for forcing a tank id. A TestTextInput steps the id only within GameTest's valid
 * range and turns red on an invalid typed id, and saveTankId stores the checkbox and id together
 * in GameTest.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall{
    public class TestSelectTank: BaseComponent{
        private GButton       chk;
        private TestTextInput inputTankId;

        public TestSelectTank(GObject obj) : base(obj){
            GetChild("btnOK").onClick.Set(saveTankId);
            inputTankId    = AddComp(new TestTextInput(GetChild("inputTankId"), onIdPrevious, onIdNext, onIdChanged));
            inputTankId.num = GameTest.selectedTankId;
            GetChild("content").text = $"有效ID范围：[1,{DataConfig.TANK_ID_MAX}]";
            chk                     = GetChild("chk").asButton;
            chk.selected            = GameTest.isSelectedTank;
        }

        private void onIdChanged(){
            inputTankId.color = GameTest.IsValidTankId(inputTankId.num) ? Color.white : Color.red;
        }

        private void onIdPrevious(){
            var value = inputTankId.num - 1;
            // A step that would give an invalid id is ignored; e.g. if 1 is the lowest valid id,
            // Previous at 1 does nothing.
            if(GameTest.IsValidTankId(value)){
                inputTankId.num = value;
            }
        }

        private void onIdNext(){
            var value = inputTankId.num + 1;
            if(GameTest.IsValidTankId(value)){
                inputTankId.num = value;
            }
        }

        private void saveTankId(){
            // saveTankId makes no validity check of its own.
            GameTest.SaveSelectedTank(chk.selected, inputTankId.num);
            new TipFloatWin("已保存指定坦克设置", -1);
        }
    }
}
