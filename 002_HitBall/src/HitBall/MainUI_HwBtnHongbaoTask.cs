/*
 * Overseas task button that opens HongbaoTaskWin. Each second it shows itself only when cash can
 * be got and at least one cash task is not in the GotReward state.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI_HwBtnHongbaoTask : BaseComponent
    {

        public MainUI_HwBtnHongbaoTask(GObject obj) : base(obj)
        {
            obj.onClick.Set(() =>
            {
                new HongbaoTaskWin();
            });

            // Task amounts are refreshed before the first check reads taskInfos.
            PlayerCashTask.inst.RefreshTaskAmount();
            checkVisible();
        }

        void checkVisible()
        {
            bool visible = false;
            if (GameCtrl.isOverSeaVersion && PlayerCashPoint.inst.canGetCash())
            {
                visible = PlayerCashTask.inst.taskInfos.Find(t => t.state != CashTaskState.GotReward) != null;
            }
            SetVisible( visible);

            doOnce(1, checkVisible);
        }
    }
}
