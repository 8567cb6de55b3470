/*
 * A debug panel with experience shortcuts, a full saved-data reset and a toggle for Unity's debug
 * log. The log checkbox is seeded from the logger, and refreshChkDebugLog mirrors its selection
 * into Debug.unityLogger.logEnabled and relabels it.
 */
using FairyGUI;
using UnityEngine;

namespace HitBall{
    public class TestElse: BaseComponent{
        private GButton chkDebugLog;

        public TestElse(GObject obj) : base(obj){
            GetChild("btnAddExpHalf").onClick.Set(onClickAddExpHalf);
            GetChild("btnAddExpMax-1").onClick.Set(onClickAddExpMax_1);
            GetChild("btnAddExpMax").onClick.Set(onClickAddExpMax);
            GetChild("btnReset").onClick.Set(onClickReset);

            chkDebugLog          = GetChild("chkDebugLog").asButton;
            chkDebugLog.onChanged.Set(refreshChkDebugLog);
            chkDebugLog.selected = Debug.unityLogger.logEnabled;
            // Called once so the logger and title match the checkbox from the start.
            refreshChkDebugLog();
        }

        private void refreshChkDebugLog(){
            Debug.unityLogger.logEnabled = chkDebugLog.selected;
            chkDebugLog.title            = string.Format($"{(chkDebugLog.selected ? "关闭" : "打开")}Debug日志");
        }
        
        private void onClickReset(){
            GameData.DeleteAll();
            // Exiting right after the delete means the next launch starts with no saved data.
            PlatformUtils.ApplicationExit();
        }

        private void onClickAddExpHalf(){
            // less is the exp still needed; e.g. with 1000 needed and 400 held, the three buttons
            // add 300, 599 or 600, the last reaching the threshold exactly.
            var less = PlayerData.me.expNextLevel - PlayerData.me.exp;
            PlayerData.me.AddExp(less / 2);
        }

        private void onClickAddExpMax_1(){
            var less = PlayerData.me.expNextLevel - PlayerData.me.exp;
            PlayerData.me.AddExp(less - 1);
        }

        private void onClickAddExpMax(){
            var less = PlayerData.me.expNextLevel - PlayerData.me.exp;
            PlayerData.me.AddExp(less);
        }
    }
}
