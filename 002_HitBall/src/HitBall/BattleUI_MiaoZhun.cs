using FairyGUI;

namespace HitBall
{
	public class BattleUI_MiaoZhun : BaseComponent
	{
		bool isRobotPrepared;

		public BattleUI_MiaoZhun(GObject obj) : base(obj)
		{
			SetVisible(false);

			AddEventListener("LAB_ROBOT_PREPARED", onRobotPrepared);
		}

		public void onShoot()
		{
			// While the robot skill is active, a shot fires only once the robot reports ready, and
			// each ready allows exactly one shot. Taps in between are dropped.
			if (BattleCtrl.inst.isUseSkill && BattleCtrl.inst.isUsingRobot)
			{
				if (isRobotPrepared)
				{
					obj.xy = obj.parent.GlobalToLocal(Stage.inst.touchPosition);
					SetVisible(true);
					// The aim marker plays at the touch point, and the shot fires when the
					// transition completes.
					comp.GetTransition("onShoot").Play(new PlayCompleteCallback(doShoot));
					isRobotPrepared = false;
				}
			}
			else doShoot();
		}

		private void doShoot()
		{
			SetVisible(false);
			// The touch position is read again at fire time, not when the tap happened.
			UnityEngine.Vector2 localPos = Stage.inst.touchPosition;
			BattleCtrl.inst.Shoot(localPos);
		}

		void onRobotPrepared(object o = null)
		{
			isRobotPrepared = true;
		}
	}
}
