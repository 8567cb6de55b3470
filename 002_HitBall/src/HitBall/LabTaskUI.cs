/*
 * Lab screen for the lab in progress (PlayerLab.inst.doingId): it shows the energy bottle count, a
 * robot preview, a task list and an activate button priced at the lab's unlock_need. The
 * constructor only requests the UI package. onUIComlete then wires the buttons, the events and the
 * optional robot ad, and sets inst last, so inst stays null until wiring is done and again after
 * Dispose. LAB_TASK_GET_AWARD plays an award animation and claims the task's award, while
 * PLAYER_ENERGY_BOTTLES_UPDATED refreshes the count and re-enables the activate button once enough
 * bottles exist. Activating spends the bottles, swaps the idle model for the born effect, and
 * closes this screen from LabActivateUI's callback.
 */
using System;
using FairyGUI;
using HitBall.Msg;
using UnityEngine;
using UnityEngine.SceneManagement;


namespace HitBall {
	public class LabTaskUI : BaseSprite {
		public static LabTaskUI inst { get; private set; }
		private DOLab doLab;

		public LabTaskList taskList { get; private set; }
		private GLabel energyCount;
		private GButton btnActivate;
		private GComponent btns;
		private Controller ctrlAd;
		private AD_VideoButtion ad;

		public LabTaskUI() {
			createUIAsync("HitBall", "LabTaskUI", new Callback(onUIComlete));
		}

		public override void Dispose() {
			inst = null;
			base.Dispose();
		}

		public void onUIComlete() {
			GetChild("btnBack").onClick.Set(Dispose);
			GetChild("btnHelp").onClick.Set(showHelp);
			GetChild("btnHelp").visible = false;

			energyCount = GetChild("energyCount").asLabel;

			btns = GetChild("btns").asCom;
			btnActivate = btns.GetChild("btnActivate").asLoader.component.asButton;
			ctrlAd = btns.GetController("ad");
			ctrlAd.selectedIndex = 0;
			// The ad offer is added only while the robot is still locked and has not already been
			// granted through an ad.
			if (PlayerLab.Robot.isLocked && PlayerLab.inst.usingId_AD != PlayerLab.ID_ROBOT) {
				ad = AddComp(new AD_VideoButtion(btns.GetChild("btnPlay"), "item_mfzs", onAdPlayed, onAdReady));
				ad.AutoRefresh();
			}

			doLab = DataConfig.GetLab(PlayerLab.inst.doingId);
			loadShowIdle();
			btnActivate.title = "" + doLab.unlock_need;
			btnActivate.onClick.Set(onClickActivate);

			taskList = AddComp(new LabTaskList(GetChild("task")));
			AddEventListener("LAB_TASK_GET_AWARD", onGetAward);
			AddEventListener("PLAYER_ENERGY_BOTTLES_UPDATED", refreshEnergy);
			refreshEnergy();

			// The help key includes the lab id, so each lab gets its own first-open flag.
			if (!GameData.GetBool("labAutoShowHelp" + doLab.id)) {
				showHelp();
			}
			if (GameCtrl.isTestEnabled) {
				PlayerLab.inst.energyBottles += 10;
			}
			inst = this;

			PlayerGuide.CheckNextGuide(PlayerGuide.GUIDE_MAIN_LAB_TASK);
		}

		/// <summary>
		/// Controller page 1 shows the ad button when a video is ready, and page 0 hides it.
		/// </summary>
		private void onAdReady(bool isReady) {
			ctrlAd.selectedIndex = isReady ? 1 : 0;
		}

		private void onAdPlayed(bool isFinished) {
			if (!isFinished) {
				return;
			}
			PlayerLab.inst.usingId_AD = PlayerLab.ID_ROBOT;
			ctrlAd.selectedIndex = 0;
		}

		private void loadShowIdle() {
			GGraph show = GetChild("show").asGraph;
			GameCtrl.inst.GetEffectPrefab("RobotChild_idle", (GameObject prefab) => {
				GameObject obj = UnityEngine.Object.Instantiate(prefab);
				obj.transform.localPosition = new Vector3(20, 50, 200);
				obj.transform.localScale = Vector3.one * 110;
				obj.transform.localRotation = Quaternion.identity;
				show.displayObject.Dispose();
				show.SetNativeObject(new GoWrapper(obj));
			});
		}

		private void loadShowBorn() {
			GGraph show = GetChild("show").asGraph;
			GameCtrl.inst.GetEffectPrefab("RobotChild_born", (GameObject prefab) => {
				var obj = UnityEngine.Object.Instantiate(prefab);
				obj.transform.localPosition = new Vector3(20, 50, 200);
				obj.transform.localScale = Vector3.one * 110;
				obj.transform.localRotation = Quaternion.identity;
				show.displayObject.Dispose();
				show.SetNativeObject(new GoWrapper(obj));
			});
		}

		private void refreshEnergy(object o = null) {
			energyCount.title = "" + PlayerLab.inst.energyBottles;
			// With unlock_need 5, for example, four bottles leave the button disabled and five
			// enable it.
			btnActivate.enabled = PlayerLab.inst.energyBottles >= doLab.unlock_need;
		}

		private void onGetAward(object o = null) {
			var info = o as LabTaskAwardInfo;
			AddComp(new LabTaskGetAwardAnim(energyCount, info));

			PlayerTask.GetAward(info.key);
		}

		private void onClickActivate() {
			btns.visible = false;

			PlayerLab.inst.ActivateId(doLab.id);
			PlayerLab.inst.energyBottles -= doLab.unlock_need;
			loadShowBorn();
			GameCtrl.PlayShortSound("Sound_machine_born");
			new LabActivateUI(() => {
				new LabCongratulationWin();
				Dispose();
			});
		}

		private void showHelp() {
			GameData.SetBool("labAutoShowHelp" + doLab.id, true);
		}
	}
}
