/*
 * Handles a shooting tap. Normally it shoots at the touch point at once. While the robot skill is
 * in use, a shot first needs LAB_ROBOT_PREPARED; it then shows an aim marker at the touch, plays
 * onShoot and shoots when that ends.
 */
using FairyGUI;

namespace HitBall
{
	public class BattleUI_MiaoZhun : BaseComponent
	{
		bool isRobotPrepared;
		UnityEngine.Vector2 shootPos;

		public BattleUI_MiaoZhun(GObject obj) : base(obj)
		{
			SetVisible(false);

			AddEventListener("LAB_ROBOT_PREPARED", onRobotPrepared);
		}

		public void onShoot()
		{
			if (BattleCtrl.inst.isUseSkill && BattleCtrl.inst.isUsingRobot)
			{
				if (isRobotPrepared)
				{
					shootPos = Stage.inst.touchPosition;
					obj.xy = obj.parent.GlobalToLocal(Stage.inst.touchPosition);
					SetVisible(true);
					comp.GetTransition("onShoot").Play(new PlayCompleteCallback(doShoot));
					// Cleared so that each preparation allows one shot; taps before the next event
					// are ignored.
					isRobotPrepared = false;
				}
			}
			else
			{
				shootPos = Stage.inst.touchPosition;
				doShoot();
			}
		}

		private void doShoot()
		{
			SetVisible(false);
			// The position of the tap that started this shot, where the aim marker shows.
			BattleCtrl.inst.Shoot(shootPos);
		}

		void onRobotPrepared(object o = null)
		{
			isRobotPrepared = true;
		}
	}
}
