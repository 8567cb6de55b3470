/*
 * Domestic task red-packet entry: clicking opens HongbaoTaskWin. A one-second self-rescheduling
 * check shows the sibling "hongbao" object only when cash can be got and at least one cash task is
 * not in the GotReward state. An "HB_ling" effect is attached to the "effect" graph once its
 * prefab loads.
 */
using FairyGUI;

using UnityEngine;

namespace HitBall
{
    public class MainUI_BtnLingHongbao : BaseComponent
    {
        GObject hongbao;
        public MainUI_BtnLingHongbao(GObject obj) : base(obj)
        {
            hongbao = obj.parent.GetChild("hongbao");

            obj.onClick.Set(() =>
            {
                new HongbaoTaskWin();
            });

            // Task amounts are refreshed before the first visibility check reads taskInfos.
            PlayerCashTask.inst.RefreshTaskAmount();
            checkVisible();

            GameCtrl.inst.GetEffectPrefab("HB_ling", (prefab) =>
            {
                GameObject go = GameObject.Instantiate(prefab);
                go.transform.localPosition = new UnityEngine.Vector3(0, 10, 100);
                go.transform.localScale = UnityEngine.Vector3.one * 100;
                go.transform.localRotation = UnityEngine.Quaternion.identity;
                GetChild("effect").asGraph.SetNativeObject(new GoWrapper(go));
            });
        }

        void checkVisible()
        {
            bool visible = false;
            if (!GameCtrl.isOverSeaVersion && PlayerCashPoint.inst.canGetCash())
            {
                visible = PlayerCashTask.inst.taskInfos.Find(t => t.state != CashTaskState.GotReward) != null;
            }
            hongbao.visible = visible;
            // Reschedules itself every second, so visibility follows task state for as long as the
            // component runs.
            doOnce(1, checkVisible);
        }
    }
}
