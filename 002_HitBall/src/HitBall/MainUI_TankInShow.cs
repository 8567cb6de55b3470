/*
 * Shows the player's current tank as a turning 3D model on the main screen, and layers effects and
 * a robot model over it. The constructor wires children and event listeners, then draws each part
 * once: the tank (redrawn on PLAYER_USING_TANK_UPDATED), the gold rain (on GOLD_RAIN or when the
 * buff is already active), the saved wrench-shake state, and the robot (on LAB_USING_UPDATED).
 * Every model is loaded as a prefab through a callback, and the graph's old display object is
 * disposed before the new wrapper is attached.
 */
using UnityEngine;

using FairyGUI;
using DG.Tweening;

namespace HitBall
{
	public class MainUI_TankInShow : BaseComponent
	{
		/// <summary>
		/// Raised only inside showPlayerTank, so the new-tank effect plays at most once for each
		/// higher id while this component lives.
		/// </summary>
		int unlockTankId;//解锁过的最大飞机ID
		GLoader icon;
		GGraph show;
		GGraph effect;
		GGraph effectGoldRain;

		public MainUI_TankInShow(GObject obj) : base(obj)
		{
			unlockTankId = PlayerData.me.unlockTankId;

			GetChild("btnSee").onClick.Set(onClickMe);
			show = GetChild("show").asGraph;
			effect = GetChild("effect").asGraph;
			effectGoldRain = GetChild("effectGoldRain").asGraph;
			icon = GetChild("icon").asLoader;

			showPlayerTank();
			AddEventListener("PLAYER_USING_TANK_UPDATED", showPlayerTank);
			AddEventListener("GOLD_RAIN", o => showEffectGoldRain());
			// Covers a buff that was already running before this component was built, since the
			// GOLD_RAIN event would have been missed.
			if (ItemBuffShouYi.inst.actived)
				showEffectGoldRain();

			// Restores the shake state saved by an earlier shakeBanshou(..., true), so it survives
			// until the button is clicked.
			shakeBanshou(GameData.GetBool("shakeBanshou"));

			AddEventListener("LAB_USING_UPDATED", showRobot);
			showRobot();
		}

		bool isShakeBanshou;
		/// <summary>
		/// Replays the transition from its own completion callback, so the shake loops until
		/// isShakeBanshou turns false; the playing check keeps a second call from restarting a play
		/// in progress.
		/// </summary>
		void showShakeBanshouAnim()
		{
			if (!isShakeBanshou) return;

			Transition trans = comp.GetTransition("shakeBanshou");
			if (!trans.playing)
			{
				trans.Play(showShakeBanshouAnim);
			}
		}

		void shakeBanshou(bool shake, bool save = false)
		{
			isShakeBanshou = shake;
			showShakeBanshouAnim();

			if (save)
				GameData.SetBool("shakeBanshou", shake);
		}

		void onClickMe()
		{
			// Stops the shake and saves false, so reopening the screen does not shake again.
			shakeBanshou(false, true);
			new TanksWin(null);
		}

		void showPlayerTank(object data = null)
		{
			int tankId = PlayerData.me.usingTankId;
			DOTank tank = DataConfig.GetTank(tankId);

			// The loader icon is always hidden; the tank appears only as the 3D model in show.
			icon.visible = false;
			if (tank == null)
			{
				show.SetNativeObject(null);
				return;
			}

			// The prefab arrives through a callback, so the model and the unlock check happen only
			// after loading.
			GameCtrl.inst.GetTankPrefab(tankId, prefab =>
			{
				GameObject go = GameObject.Instantiate(prefab);
				go.transform.localPosition = new Vector3(0, 40, 1000);
				go.transform.localEulerAngles = new Vector3(-10, 0, 0);
				go.transform.localScale = Vector3.one * 220;
				go.AddComponent<TurnAround>();
				show.displayObject.Dispose();
				show.SetNativeObject(new GoWrapper(go));

				// Example: unlockTankId 3 and the player switches to tank 4, so the effect plays
				// and the field becomes 4; switching back to 3, or to 4 again, plays nothing.
				if (tankId > unlockTankId)
				{
					unlockTankId = tankId ;
					showEffectNewTank();
				}
			});
		}

		void showEffectNewTank()
		{
			GameCtrl.inst.GetEffectPrefab("Effect_showNewTank", prefab =>
			{
				GameObject go = GameObject.Instantiate(prefab);
				go.transform.localPosition = new Vector3(0, 0, 1000);
				go.transform.localScale = Vector3.one * 100;
				effect.displayObject.Dispose();
				effect.SetNativeObject(new GoWrapper(go));
			});
			// Saved as true, so the wrench keeps shaking on later screens until onClickMe clears
			// it.
			shakeBanshou(true, true);
		}

		void showEffectGoldRain()
		{
			GObject plane = GetChild("plane");
			// This local shadows the field but reads the same child; it is resized to the plane's
			// bounds so the rain covers the tank area.
			GGraph effectGoldRain = GetChild("effectGoldRain").asGraph;
			effectGoldRain.xy = plane.xy;
			effectGoldRain.size = plane.size;
			effectGoldRain.SetPivot(0.5f, 0.5f);

			GameCtrl.inst.GetEffectPrefab("Effect_goldenRain", prefab =>
			{
				GameObject go = GameObject.Instantiate(prefab);
				go.transform.localPosition = new Vector3(0, 40, 500);
				go.transform.localScale = Vector3.one * 120;
				effectGoldRain.displayObject.Dispose();
				effectGoldRain.SetNativeObject(new GoWrapper(go));
				effectGoldRain.visible = true;
				GameCtrl.PlayMusic("");
			});

			// Polls with doLoop at interval 1; checkRainDone removes the effect once the buff is
			// no longer active.
			doLoop(1, checkRainDone);
		}
		void checkRainDone(object o = null)
		{
			if(!ItemBuffShouYi.inst.actived)
			{
				effectGoldRain.displayObject.Dispose();
				effectGoldRain.visible = false;
			}
		}


		#region robot
		/// <summary>
		/// Shows the robot model only when a lab robot exists and its id matches either the normal
		/// or the ad-granted using id; in every other case the graph's display object is disposed.
		/// </summary>
		void showRobot(object o = null)
		{
			GGraph robot = GetChild("robot").asGraph;

			PlayerLab.Info info = PlayerLab.Robot;

			if (info == null)
			{
				robot.displayObject.Dispose();
				return;
			}


			if (PlayerLab.inst.usingId == info.id
				|| PlayerLab.inst.usingId_AD == info.id)
			{
				GameCtrl.inst.GetEffectPrefab("Robot_home", prefab =>
				{
					GameObject go = GameObject.Instantiate(prefab);
					go.transform.localPosition = new Vector3(0, 0, 200);
					go.transform.localScale = Vector3.one * 100;
					go.transform.localRotation = Quaternion.identity;
					robot.displayObject.Dispose();
					robot.SetNativeObject(new GoWrapper(go));
				});
				return;
			}

			robot.displayObject.Dispose();
		}
		#endregion
	}
}
