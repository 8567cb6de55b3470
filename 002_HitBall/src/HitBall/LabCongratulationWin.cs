/*
 * Reuses the congratulation layout to announce the robot lab item. It fixes the itemType
 * controller to page 5, blanks the amount and the icon, shows the robot lab's name and layers a
 * robot model over the congratulation effect. OK only closes the window, and no callback is fired.
 */
using FairyGUI;
using RS;
using UnityEngine;

namespace HitBall
{
    public class LabCongratulationWin : BaseWindow
	{
		PlayerGoldDiam goldDiam = null;

		public LabCongratulationWin()
		{
			createUI("HitBall", "CongratulationWinUI", new Callback(onUIComlete), true, true, true, null, null, false, false);
		}

		public void onUIComlete()
		{
            GameCtrl.PlayShortSound("Sound_congratulation");

			goldDiam = this.AddComp(new PlayerGoldDiam(GetChild(mainView, "gold_diam")));
			GetChild("btnOK").onClick.Set(onClickOK);
			comp.GetController("itemType").selectedIndex = 5;
            GetChild("amount").text = "";
			GetChild("name").text = PlayerLab.Robot.lab.name;
            GetChild("icon").asLoader.url = null;

			GGraph effect = GetChild("effect").asGraph;
            // The effect sits at z 1000 and the robot model at z 200, both at scale 160, each
            // replacing its graph's content once its prefab arrives.
            GameCtrl.inst.GetEffectPrefab("Effect_congratulation", (GameObject prefab) =>
            {
                GameObject obj = GameObject.Instantiate(prefab);
                obj.transform.localPosition = new Vector3(0, 0, 1000);
                obj.transform.localScale = Vector3.one * 160;
                effect.displayObject.Dispose();
                effect.SetNativeObject(new GoWrapper(obj));
            });

			// The robot graph is added to the effect's parent after the effect, with the same
			// position and size and a centered pivot, so the model overlays the effect.
			GGraph robot = new GGraph();
			effect.parent.AddChild(robot);
			robot.xy = effect.xy;
			robot.size = effect.size;
			robot.SetPivot(.5f, .5f);
			GameCtrl.inst.GetEffectPrefab("Robot_home", (GameObject prefab) =>
			{
				GameObject obj = GameObject.Instantiate(prefab);
                obj.transform.localPosition = new Vector3(0, 0, 200);
                obj.transform.localScale = Vector3.one * 160;
				obj.transform.localRotation = Quaternion.identity;
				robot.SetNativeObject(new GoWrapper(obj));
			});
		}

		void onClickOK()
		{
			Close();
		}
	}
}
