/*
 * Runs one battle scene as a static singleton. Awake picks the tank, ammo and robot option from
 * player data, finds the scene anchors, spawns the tank and starts one-at-a-time preloads of
 * sounds, effects and ammo prefabs. LoadChapter spawns a chapter under the target anchor and sets
 * the ammo budget; Shoot spends it on ammo aimed at the mouse, and FuHuo refills it. doChapterSucc
 * and doChapterFail stop shooting and dispatch events, with success delayed so a later failure can
 * cancel it. The explosion helpers chain bombs, push or break goals and stagger clears, sharing
 * the expBombs and expGoals lists.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace HitBall
{
	/// <summary>
	/// 战局控制器：负责单局战斗的生成、发射、爆炸等核心逻辑
	/// </summary>
	public class BattleCtrl : MonoBehaviour
	{
		// 常量定义：游戏模式（普通模式/无限模式/挑战模式）、复活消耗子弹数
		public const int AMMO_COUNT_FUHUO = 5, MODE_NORMAL = 0, MODE_ENDLESS = 1, MODE_TIAOZHAN = 2;

		// 核心参数（Inspector可配置）：重力、瞄准射线、目标位置集、子弹速度、各类特效参数
		public float gravity = 2f;
		/// <summary>
		/// Indexed by distIndex (the chapter's instance_positon minus one). It places the target
		/// anchor and, through shootDistance, sets the aiming depth; boundScales is indexed the
		/// same way.
		/// </summary>
		public Vector3[] chapterPositions = new Vector3[]
		{
			new Vector3(0, -0.3f, 3),
			new Vector3(0, -0.3f, 5),
			new Vector3(0, -0.3f, 8)
		};
		public Vector3[] boundScales = new Vector3[]
		{
			new Vector3(0.2f, 0.2f, 0.2f),
			new Vector3(0.2f, 0.2f, 0.25f),
			new Vector3(0.2f, 0.2f, 0.3f)
		};
		public float shootVelocity = 25f;       // 子弹默认速度
		public float shootVelocitySkill = 3f;    // 技能子弹速度
		public float ammoScaleSkill = 5f;        // 技能黑洞子弹缩放约束
		public float checkFailWait = 4f, checkSuccWait = 1f; // 战败/战胜判定等待时间
		public float durationDisappear = 2f, durationInHole = 2f; // 子弹消失/入洞动画时长
		public float turnSpeedInHole = 360f;      // 入洞子弹自转速度

		/* 关联子弹参数 */
		// 炸弹：爆炸力/范围
		public float bombExplosionForce = 1400, bombExplosionRaduis = 0.5f;
		// 地雷（ID:2）：爆炸力/范围
		public float ammo2ExplosionForce = 500f, ammo2ExplosionRaduis = 0.5f / 2;
		// 水弹（ID:3）：水花扩散半径
		public float ammo3Raduis = 0.2f;
		// 风扇子弹（ID:4）：风扇扇叶自转速度
		public float ammo4TurnSpeed = 540f;
		// 熊熊弹（ID:5）：清除范围/消失时间/持续时间
		public float ammo5Raduis = 1f / 2, ammo5ClearTime = 0.5f, ammo5ClearDuration = 0.5f;

		/* 战局公共字段 */
		public static int mode; // 当前模式：普通/无限/挑战
		private int distIndex;  // 目标位置索引（选中的任务对应的位置）
		private int skillAmmoId;
		private bool canShoot; // 是否可发射子弹
		private int ammoCountForPerffect;
		/// <summary>
		/// Static streak of perfect results carried across battles. It is capped at 2 by
		/// checkPerffectWhileResult, reset whenever isPerffect is set false, and reset by
		/// checkPerffectWhileExit once it reaches 2.
		/// </summary>
		private static int perffectCount;
		/* 预置引用：场景/坦克/子弹/场地等游戏物体 */
		private Transform env, transTankPlayer, transTank, transJiazi, transPaodan, transBounds;
		// 本体资源ID：当前子弹
		public int usingAmmoId;
		/// <summary>
		/// Set in Awake; the goal and disappear components read their timings through it, so they
		/// need a battle scene that has already awoken.
		/// </summary>
		public static BattleCtrl inst; // 单例

		/* 爆炸相关：擦碰爆炸的炸弹/擦碰爆炸的目标 */
		private List<GameObject> expBombs = new List<GameObject>(), expGoals = new List<GameObject>();

		/// <summary>
		/// 瞄准距离（子弹发射的指向参考）
		/// </summary>
		public float shootDistance { get { return chapterPositions[distIndex].z - Camera.main.transform.position.z; } }

		/// <summary>
		/// 当前关卡ID：仅普通模式统计（挑战/无限模式无计数）
		/// </summary>
		public int levelId { get { return mode == MODE_NORMAL ? PlayerData.me.finishChapter + 1 : 0; } }

		/// <summary>
		/// 当前子关卡索引
		/// </summary>
		public int subLevelId { get; private set; }

		/// <summary>
		/// 当前章节ID
		/// </summary>
		public int chapterId { get; private set; }

		/// <summary>
		/// 子弹总数
		/// </summary>
		public int ammoTotal { get; private set; }

		/// <summary>
		/// 剩余子弹数：基础·计算后
		/// </summary>
		public int ammoCount { get; private set; }

		/// <summary>
		/// 是否正在使用技能
		/// </summary>
		public bool isUseSkill { get; private set; }
		/// <summary>
		/// Undoes UseSkill's flag and tank effect. Shoot leaves isUseSkill set, so each shot fires
		/// the skill ammo until this is called.
		/// </summary>
		public void ClearUsingSkill()
		{
			BattleTank.inst.RemoveSkillEffect();

			isUseSkill = false;
		}

		/// <summary>
		/// 本局是否使用机器人
		/// </summary>
		public bool isUsingRobot { get; private set; }

		/// <summary>
		/// 当前复活次数
		/// </summary>
		public int reliveCount { get; private set; }

		/// <summary>
		/// 技能使用次数：使用子弹技能
		/// </summary>
		public int useSkillCount { get; private set; }

		/// <summary>
		/// 是否完美关卡
		/// </summary>
		/// <value><c>true</c> if is perffect; otherwise, <c>false</c>.</value>
		public bool isPerffect
		{
			get
			{
				return _isPerffect;
			}
			private set
			{
				// Setting false also ends the static streak, so a failure or an ad-paid skill
				// restarts the count from zero.
				_isPerffect = value;
				if (!_isPerffect) {
					perffectCount = 0;
				}
			}
		}
		private bool _isPerffect = true;
		public void checkPerffectWhileExit()
		{
			// A streak that reached 2 is reset on exit, so the next bonus must be earned again;
			// shorter streaks survive leaving.
			if (perffectCount >= 2) {
				perffectCount = 0;
			}
			Debug.Log("@@@@@@@@@ checkPerffectWhileExit @@ set perffectCount = " + perffectCount);
		}
		public void checkPerffectWhileResult()
		{
			// Counts perfect results up to 2 while the check is enabled. For example, two perfect
			// results give 2; a third perfect result at 2 falls into the else branch and resets to
			// 0, as does any imperfect one.
			if (isPerffect && DataConfig.needCheckPerffect && perffectCount < 2) {
				++perffectCount;
			} else {
				perffectCount = 0;
			}
			Debug.Log("@@@@@@@@@ checkPerffectWhileSucc @@ set perffectCount = " + perffectCount);
		}
		private int getAmmoCountForPerffect()
		{
			int cnt = 0;
			// Returns minus AMMO_COUNT_FOR_PERFFECT only while this battle is still perfect and
			// the streak is at 2; otherwise it returns 0.
			if (isPerffect && DataConfig.needCheckPerffect && perffectCount >= 2) {
				cnt = - DataConfig.AMMO_COUNT_FOR_PERFFECT;
			}

			Debug.Log("@@@@@@@@@ getAmmoCountForPerffect @@  cnt = " + cnt);

			return cnt;
		}

		/// <summary>
		/// 子弹发射器坦克显示
		/// </summary>
		public int usingTankId { get; private set; }

		#region 战局公共方法
		private void Awake()
		{
			inst = this;

			PlayerLvCheng.inst.ClearUsingId_AD();

			// A test-selected tank overrides player data. Otherwise the larger of the ad-granted
			// and owned tank ids wins, and the ad grant is cleared so it lasts one battle.
			if (GameCtrl.isTestEnabled && GameTest.isSelectedTank) {
				usingTankId = GameTest.selectedTankId;
			} else {
				usingTankId = Mathf.Max(PlayerData.me.usingTankId_AD, PlayerData.me.usingTankId);
			}
			PlayerData.me.ClearUsingTankId_AD();

			isUsingRobot = PlayerLab.inst.usingId == PlayerLab.ID_ROBOT;

			// Only normal mode consumes the one-battle ad grants for ammo and the robot. Other
			// modes use the equipped ammo and leave those grants untouched.
			if (mode == MODE_NORMAL) {
				usingAmmoId = Mathf.Max(PlayerPaoDan.inst.usingPaoDanId_AD, PlayerPaoDan.inst.usingPaoDanId);
				PlayerPaoDan.inst.ClearPaoDan_AD();

				if (PlayerLab.inst.usingId_AD == PlayerLab.ID_ROBOT) {
					isUsingRobot = true;
				}
				PlayerLab.inst.ClearUsingId_AD();
			} else { //挑战|无限模式-使用装备
				usingAmmoId = PlayerPaoDan.inst.usingPaoDanId;
			}

			// Physics.gravity is global, so this replaces whatever value was set before.
			Physics.gravity = new Vector3(0, -gravity, 0);
			// The skill fires robot ammo when the robot is in use and hole ammo otherwise.
			skillAmmoId = isUsingRobot ? AmmoType.AmmoSkillRobot : AmmoType.AmmoSkillHole;

			isUseSkill = false;
			ammoCount = 0;
			canShoot = false;
			isPerffect = true;

			// LoadEnv must come first, because the tank, chapter and ammo steps use the anchors it
			// finds.
			LoadEnv();
			LoadTank();
			clearChapter();
			clearAmmos();
			preloadAmmos();
			preloadSounds();
			preloadBattleEffects();
			Debug.Log("BattleCtrl Awaked. ");
		}
		public void preloadSounds()
		{
			List<string> sounds = new List<string>();
			sounds.Add("Sound_fire_ammo1");
			sounds.Add("Sound_fire_ammo2");
			sounds.Add("Sound_fire_ammo3");
			sounds.Add("Sound_fire_ammo4");
			sounds.Add("Sound_fire_ammo5");

			sounds.Add("Sound_glassBreak");
			sounds.Add("Sound_knockStone");
			sounds.Add("Sound_knockWood");

			sounds.Add("Sound_explosion");
			sounds.Add("Sound_ammo2_explosion");
			sounds.Add("Sound_ammo5_disappearance");

			preloadSounds(sounds);
		}
		/// <summary>
		/// Loads one clip at a time. Each callback removes the head of the list and requests the
		/// next, so the list is consumed and an empty list ends the chain.
		/// </summary>
		private void preloadSounds(List<string> sounds)
		{
			if (sounds.Count > 0) {
				GameCtrl.inst.GetAudioClip(sounds[0], delegate (AudioClip p)
				{
					sounds.RemoveAt(0);
					preloadSounds(sounds);
				});
			}
		}
		private void preloadBattleEffects()
		{
			List<string> effects = new List<string>();

			effects.Add("Effect_Ammo_2_explosion");

			effects.Add("Effect_Ammo_5_dis");
			effects.Add("Effect_Ammo_5_dis2");

			effects.Add("Effect_Bomb_explosion");
			effects.Add("Effect_Glass_break");

			preloadBattleEffects(effects);
		}
		/// <summary>
		/// Same one-at-a-time chain as preloadSounds, for effect prefabs.
		/// </summary>
		private void preloadBattleEffects(List<string> effects)
		{
			if (effects.Count > 0) {
				GameCtrl.inst.GetBattleEffectPrefab(effects[0], delegate (GameObject p)
				{
					effects.RemoveAt(0);
					preloadBattleEffects(effects);
				});
			}
		}
		private void preloadAmmos()
		{
			List<int> angmos = new List<int>();
			angmos.Add(AmmoType.Ammo1);
			angmos.Add(AmmoType.Ammo2);
			angmos.Add(AmmoType.Ammo3);
			angmos.Add(AmmoType.Ammo4);
			angmos.Add(AmmoType.Ammo5);

			preloadAmmos(angmos);
		}
		/// <summary>
		/// Same chain again, for ammo prefabs.
		/// </summary>
		private void preloadAmmos(List<int> ammos)
		{
			if (ammos.Count > 0) {
				GameCtrl.inst.GetAmmoPrefab(ammos[0], delegate (GameObject p)
				{
					ammos.RemoveAt(0);
					preloadAmmos(ammos);
				});
			}
		}

		//加载场景环境变量
		private void LoadEnv()
		{
			// Needs a scene object named changjing with children tank (holding tankPos and
			// paodanPos), jiazi and bounds. The tank's rotation is reset to zero.
			env = GameObject.Find("changjing").transform;
			transTankPlayer = env.Find("tank");
			transTankPlayer.localEulerAngles = Vector3.zero;
			transTank = transTankPlayer.Find("tankPos");
			transPaodan = transTankPlayer.Find("paodanPos");
			transJiazi = env.Find("jiazi");
			transBounds = env.Find("bounds");

			initGround();
		}
		private void initGround()
		{
			GameObject[] grounds = GameObject.FindGameObjectsWithTag("xxtk_ground");
			foreach (GameObject ground in grounds) {
				// The check keeps a single BattleGround on each tagged ground, even if this runs
				// again.
				if (ground.GetComponent<BattleGround>() == null) {
					ground.AddComponent<BattleGround>();
				}
			}
		}

		/// <summary>
		/// 关卡通关响应
		/// </summary>
		public void onChapterFinished()
		{
			clearAmmos();
			clearChapter();
		}

		/// <summary>
		/// 复活：添加额定子弹数量
		/// </summary>
		public void FuHuo()
		{
			// Clears BattleChapter's judged flag, so success or failure can be decided again after
			// the revival.
			reliveCount++;
			ammoCount += AMMO_COUNT_FUHUO;
			canShoot = true;
			BattleChapter.inst.haveCheckSuccOrFail = false;
			EventManager.GetInstance.DispatchEvent("FU_HUO", null);
		}

		/// <summary>
		/// 清除所有子弹
		/// </summary>
		private void clearAmmos()
		{
			// Walks the children backwards because DestroyImmediate removes each one at once and
			// shifts later indices. The same pattern is used for the chapter and tank anchors.
			for (int i = transPaodan.childCount - 1; i >= 0; i--) {
				DestroyImmediate(transPaodan.GetChild(i).gameObject);
			}
		}
		#endregion

		#region 关卡/子弹逻辑实现
		/// <summary>
		/// 发射子弹
		/// </summary>
		/// <param name="pos"></param>
		public void Shoot(Vector2 pos)
		{
			// These two steps run before the guards, so they happen even when no shot is fired.
			clearKQQ();
			Physics.gravity = new Vector3(0, -gravity, 0);

			if (ammoCount <= 0) {
				return;
			}
			if (!canShoot) {
				return;
			}

			// No new shot is allowed while any skill ammo still exists in the scene.
			BattleAmmo[] ammos = FindObjectsOfType<BattleAmmo>();
			foreach (BattleAmmo ammo in ammos) {
				if (ammo.isSkill) {
					return;
				}
			}
			BattleChapter.inst.SetGoalUseGravity();

			// Cleared before the asynchronous prefab load so repeated calls cannot fire twice. The
			// callback re-enables it only if shots remain.
			canShoot = false;
			// Task and cash-task progress count only hole-skill shots, not robot shots.
			if (isUseSkill && !isUsingRobot) {
				PlayerTask.AddAmount("useHole", 1);

				PlayerCashTask.inst.DoSkillHole();
			}
			// The sound name follows the ammo id; for example, id 3 plays Sound_fire_ammo3.
			int ammoId = isUseSkill ? skillAmmoId : usingAmmoId;
			GameCtrl.PlayShortSound("Sound_fire_ammo" + ammoId);
			GameCtrl.inst.GetAmmoPrefab(ammoId, delegate (GameObject prefab)
			{
				Transform trans = Instantiate(prefab).transform;
				trans.name = ammoId.ToString();
				trans.SetParent(transPaodan);
				trans.localPosition = Vector3.zero;
				trans.position = BattleTank.inst.ammo.position;

				trans.localRotation = Quaternion.Euler(0, 0, 0);
				trans.localScale = Vector3.one;

				// Aims at the world point under the current mouse position, shootDistance in front
				// of the camera.
				Vector3 direction = new Vector3(Input.mousePosition.x, Input.mousePosition.y, shootDistance);
				direction = Camera.main.ScreenToWorldPoint(direction);
				trans.LookAt(direction);

				float ammoMass = BattleTank.inst.ammoMass;
				// Ammo4 has two child bodies, 1 and 2, joined by a FixedJoint; each body gets its
				// own BattleAmmo.
				if (ammoId == AmmoType.Ammo4) {
					GameObject top = trans.Find("1").gameObject;
					GameObject bottom = trans.Find("2").gameObject;

					FixedJoint joint = top.AddComponent<FixedJoint>();
					joint.connectedBody = bottom.GetComponent<Rigidbody>();

					top.AddComponent<BattleAmmo>().Shoot(ammoId, ammoMass);
					bottom.AddComponent<BattleAmmo>().Shoot(ammoId, ammoMass);
				} else {
					trans.gameObject.AddComponent<BattleAmmo>().Shoot(ammoId, ammoMass);
				}

				// A shot is charged only once its prefab has been spawned.
				ammoCount--;
				canShoot = ammoCount > 0;
				EventManager.GetInstance.DispatchEvent("SHOOTED", null);
				BattleTank.inst.Shoot();
			});
		}
		#endregion

		#region 战局开关相关
		/// <summary>
		/// 战局成功判定
		/// </summary>
		public void doChapterSucc()
		{
			canShoot = false;
			// Cancelling first leaves only one pending onChapterSucc if success is reported more
			// than once; it runs checkSuccWait seconds later.
			CancelInvoke("onChapterSucc");
			EventManager.GetInstance.DispatchEvent("CHAPTER_VICTORY", null);
			Invoke("onChapterSucc", checkSuccWait);
		}

		/// <summary>
		/// 战局失败判定
		/// </summary>
		public void doChapterFail()
		{
			canShoot = false;
			// Failure is handled at once and cancels any pending success, so a failure that
			// arrives during the success wait wins.
			onChapterFail();
		}

		/// <summary>
		/// 战局成功响应
		/// </summary>
		private void onChapterSucc()
		{
			GameTJ.Chapter_Finish(inst.chapterId, true, inst.useSkillCount, inst.reliveCount);
			// Leftover ammo becomes energy; for example, 3 shots left give 3 × ENERGY_EVERY_AMMO.
			EventManager.GetInstance.DispatchEvent("ENERGY_GET", ammoCount * DataConfig.ENERGY_EVERY_AMMO);
			EventManager.GetInstance.DispatchEvent("CHAPTER_CLEAR", null);
			if (mode == MODE_NORMAL) {
				GameTJ.Level_Succ(levelId, subLevelId);
			}
		}

		/// <summary>
		/// 战局失败响应
		/// </summary>
		private void onChapterFail()
		{
			CancelInvoke("onChapterSucc");
			EventManager.GetInstance.DispatchEvent("CHAPTER_FAIL", null);
			isPerffect = false;
			if (mode == MODE_NORMAL) {
				GameTJ.Level_Fail(levelId, subLevelId);
			}
		}

		/// <summary>
		/// 清除场景目标位
		/// </summary>
		private void clearChapter()
		{
			for (int i = transJiazi.childCount - 1; i >= 0; i--) {
				DestroyImmediate(transJiazi.GetChild(i).gameObject);
			}
		}

		/// <summary>
		/// 载入指定的场景目标位置
		/// </summary>
		/// <param name="chapterId"></param>
		/// <param name="subLevel"></param>
		public void LoadChapter(int chapterId, int subLevel = 1)
		{
			clearChapter();
			clearAmmos();

			this.chapterId = chapterId;
			this.subLevelId = subLevel;
			int addAmmo = 0;
			if (mode == MODE_NORMAL) {
				GameTJ.Level_Enter(levelId, subLevelId);
				// Normal-mode levels up to CHAPTER_COUNT_NEW_PLAYER get AMMO_COUNT_FOR_NEW_PLAYER
				// extra shots.
				if (levelId <= DataConfig.CHAPTER_COUNT_NEW_PLAYER) {
					addAmmo = DataConfig.AMMO_COUNT_FOR_NEW_PLAYER;
				}
			}
			Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@ " + chapterId);
			DOChapter chapter = DataConfig.GetChapter(chapterId);

			useSkillCount = 0;
			reliveCount = 0;
			ammoTotal = chapter.fire_count + addAmmo;

			// With cash points enabled in normal or endless mode, the budget is scaled up, more so
			// when it is small: 30 becomes 33 (×1.1), 20 becomes 23 (×1.15) and 10 becomes 13
			// (×1.3).
			if (PlayerCashPoint.isEnabled) {
				if (mode == MODE_NORMAL || mode == MODE_ENDLESS) {
					float per = 1.1f;
					if (ammoTotal <= 20) {
						per = 1.15f;
						if (ammoTotal <= 10) {
							per = 1.3f;
						}
					}

					ammoTotal = Mathf.RoundToInt(ammoTotal * per);
				}
			}

			// Ammo and shooting are ready before the chapter prefab arrives asynchronously.
			ammoCount = ammoTotal;
			canShoot = true;

			// instance_positon is 1-based and must be 1 to 3 to index the three position and scale
			// entries.
			distIndex = chapter.instance_positon - 1;
			transJiazi.localPosition = chapterPositions[distIndex];
			transBounds.localScale = boundScales[distIndex];
			GameCtrl.inst.GetChapterPrefab(chapterId, delegate (GameObject prefab)
			{
				Transform trans = Instantiate(prefab).transform;
				trans.name = chapterId.ToString();
				trans.SetParent(transJiazi);
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.Euler(0, 0, 0);
				trans.localScale = Vector3.one;
				trans.gameObject.AddComponent<BattleChapter>();

				GameTJ.Chapter_Enter(chapterId);

				EventManager.GetInstance.DispatchEvent("CHAPTER_LOADED", null);
			}, subLevelId > 1);
		}
		#endregion

		#region 技能/无人机逻辑
		/// <summary>
		/// 使用技能
		/// </summary>
		/// <param name="isAd"></param>
		public void UseSkill(bool isAd)
		{
			// For the hole skill, this flag is the only change: the next Shoot fires skillAmmoId
			// instead.
			isUseSkill = true;
			// A skill paid for with an ad ends the perfect run.
			if (isAd) {
				isPerffect = false;
			}
			useSkillCount++;
			BattleTank.inst.showSkillEffect();

			// The robot entry effect is turned 180° on Y and removes itself after 3 s; the
			// prepared event fires after the same 3 s.
			if (isUsingRobot) { //使用机器人-而非黑洞弹
				GameCtrl.PlayShortSound("Sound_machine_enter");
				GameCtrl.inst.GetBattleEffectPrefab("Robot_enter", delegate (GameObject prefab)
				{
					Transform trans = Instantiate(prefab).transform;
					trans.SetParent(transTankPlayer);
					trans.localPosition = Vector3.zero;
					trans.localScale = Vector3.one;
					trans.localRotation = Quaternion.Euler(0, 180, 0);
					trans.gameObject.AddComponent<BattleDisappear>().SetChangeScale(false).SetDuration(3);
					Invoke("onRobotPrepared", 3);
				});
			}
		}
		private void onRobotPrepared()
		{
			EventManager.GetInstance.DispatchEvent("LAB_ROBOT_PREPARED", null);
		}
		#endregion

		#region 坦克（子弹发射）实现
		//移除场景内坦克
		private void clearTanks()
		{
			for (int i = transTank.childCount - 1; i >= 0; i--) {
				DestroyImmediate(transTank.GetChild(i).gameObject);
			}
		}
		//加载场景内坦克
		private void LoadTank()
		{
			clearTanks();
			int tankId = usingTankId;

			// Barrel pitch depends on the tank id: 4–16 get -20°, 22–25 get -15°, and all others
			// -25°. For example, tank 10 pitches -20°.
			float angle = -25;
			if (tankId >= 4 && tankId <= 16) {
				angle = -20;
			} else if (tankId >= 22 && tankId <= 25) {
				angle = -15;
			}
			transTank.localEulerAngles = new Vector3(angle, 0, 0);
			GameCtrl.inst.GetTankPrefab(tankId, delegate (GameObject prefab)
			{
				Transform trans = Instantiate(prefab).transform;
				trans.SetParent(transTank);
				trans.name = prefab.name;
				trans.localPosition = Vector3.zero;
				trans.localRotation = Quaternion.identity;
				trans.localScale = Vector3.one;
				trans.gameObject.AddComponent<BattleTank>().SetTankId(tankId);
			});
		}
		#endregion

		#region 目标实现
		/// <summary>
		/// Collects goals and chain-reacting bombs. Each bomb-tagged collider in the sphere that
		/// has not been seen yet is added and searched again with bombExplosionRaduis; expBombs
		/// rejects repeats, so the recursion ends.
		/// </summary>
		private void getRelationBombs(Vector3 explosionPos, float radius)
		{
			List<GameObject> relationBombs = new List<GameObject>();
			Collider[] cols = Physics.OverlapSphere(explosionPos, radius);
			foreach (Collider col in cols) {
				string colTag = col.tag;
				// The bomb test must come first, because xxtk_goal_bomb tags also start with
				// xxtk_goal.
				if (colTag.StartsWith("xxtk_goal_bomb")) {
					if (!expBombs.Contains(col.gameObject)) {
						relationBombs.Add(col.gameObject);
					}
				} else if (colTag.StartsWith("xxtk_goal")) {
					if (!expGoals.Contains(col.gameObject)) {
						expGoals.Add(col.gameObject);
					}
				}
			}

			if (relationBombs.Count > 0) {
				expBombs.AddRange(relationBombs);
				foreach (GameObject bomb in relationBombs) {
					getRelationBombs(bomb.transform.position, bombExplosionRaduis);
				}
			}
		}
		private void showBombEffect(List<GameObject> bombs, Callback onDone)
		{
			GameCtrl.inst.GetBattleEffectPrefab("Effect_Bomb_explosion", delegate (GameObject prefab)
			{
				// Spawns one effect per bomb, at the bomb's local position and scale under the
				// same parent.
				foreach (GameObject bomb in bombs) {
					Transform trans = Instantiate(prefab).transform;
					trans.SetParent(bomb.transform.parent);
					trans.localPosition = bomb.transform.localPosition;
					trans.localScale = bomb.transform.localScale;
					trans.gameObject.AddComponent<BattleDisappear>().SetChangeScale(false);
				}
				PlayerTask.AddAmount("bombTNT", bombs.Count);

				if (onDone != null) {
					onDone();
				}
			});
		}
		public void doExplosion(Vector3 explosionPos, float explosionForce, float radius, GameObject startBomb = null)
		{
			GameCtrl.PlayShortSound("Sound_explosion");
			// Both lists are rebuilt for each explosion and are read by the callback below.
			expBombs.Clear();
			expGoals.Clear();

			getRelationBombs(explosionPos, radius);
			showBombEffect(expBombs, delegate
			{
				// If the sphere found the triggering bomb, dropping it here keeps its position
				// from adding a second bomb force on top of the main one and from being destroyed
				// again below.
				if (startBomb != null) {
					Destroy(startBomb);
					expBombs.Remove(startBomb);
				}

				// Glass breaks instead of being pushed. Other goals with a rigidbody take the main
				// force plus one bomb force from each chained bomb.
				foreach (GameObject goal in expGoals) {
					if (goal.tag.StartsWith("xxtk_goal_glass")) {
						doGlassBreak(goal);
					} else {
						Rigidbody rigid = goal.GetComponent<Rigidbody>();
						if (rigid != null) {
							rigid.AddExplosionForce(explosionForce, explosionPos, radius);

							foreach (GameObject bomb in expBombs) {
								rigid.AddExplosionForce(bombExplosionForce, bomb.transform.position, bombExplosionRaduis);
							}
						}
					}
				}

				foreach (GameObject bomb in expBombs) {
					Destroy(bomb);
				}
			});
		}
		/// <summary>
		/// 爆炸🧨
		/// </summary>
		/// <param name="obj"></param>
		public void doBombExplosion(GameObject obj)
		{
			doExplosion(obj.transform.position, bombExplosionForce, bombExplosionRaduis, obj);
		}
		/// <summary>
		/// 玻璃🪟碎裂
		/// </summary>
		/// <param name="obj"></param>
		public void doGlassBreak(GameObject obj)
		{
			// An attached BattleDisappear marks glass that is already breaking, so a second hit
			// does nothing.
			if (obj.GetComponent<BattleDisappear>() != null) {
				return;
			}

			GameCtrl.PlayShortSound("Sound_glassBreak");
			PlayerTask.AddAmount("breakGlass", 1);

			GameCtrl.inst.GetBattleEffectPrefab("Effect_Glass_break", delegate (GameObject prefab)
			{
				Transform trans = Instantiate(prefab).transform;
				trans.SetParent(obj.transform.parent);
				trans.localPosition = obj.transform.localPosition;
				trans.localScale = obj.transform.localScale;
				trans.gameObject.AddComponent<BattleDisappear>().SetChangeScale(false);

				ParticleSystemRenderer[] psrs = trans.GetComponentsInChildren<ParticleSystemRenderer>();
				// The shards take the glass's material so they match it; the original mesh is
				// hidden and removed after 0.5 s.
				foreach (ParticleSystemRenderer psr in psrs) {
					psr.material = obj.GetComponent<MeshRenderer>().material;
				}
				obj.GetComponent<MeshRenderer>().enabled = false;
				obj.AddComponent<BattleDisappear>().SetChangeScale(false).SetDuration(0.5f);
			});
		}
		/// <summary>
		/// 熊熊弹（特殊子弹-ID:5）清除目标
		/// </summary>
		/// <param name="objs"></param>
		/// <param name="center"></param>
		public void doClearGoals(List<GameObject> objs, Transform center)
		{
			// Each delay grows with distance from the center and is measured from the nearest
			// goal. With ammo5ClearTime 0.5 and ammo5Raduis 0.5, goals at 0.2 and 0.45 get times
			// 0.2 and 0.45, so their delays are 0 and 0.25. An empty list does nothing.
			float minTime = -1;
			List<float> times = new List<float>();
			foreach (GameObject obj in objs) {
				float distance = Vector3.Distance(obj.transform.position, center.position);
				float time = ammo5ClearTime * distance / ammo5Raduis;
				times.Add(time);

				if (minTime < 0 || minTime > time) {
					minTime = time;
				}
			}

			for (int i = 0; i < objs.Count; i++) {
				GameObject obj = objs[i];
				obj.AddComponent<BattleGoalInAmmo5Clear>().SetStartDelay(times[i] - minTime);
			}
		}
		#endregion

		#region 子弹自动失效
		/// <summary>
		/// 清除目标位中带xxtk_kqq标签的物体
		/// </summary>
		/// <param name="trans"></param>
		public void clearKQQ(Transform trans = null)
		{
			// Searches depth-first from the target anchor, including the anchor itself. Destroy is
			// deferred to the end of the frame, so forward iteration over the children stays
			// valid.
			if (trans == null) {
				trans = transJiazi;
			}
			for (int i = 0; i < trans.childCount; i++) {
				clearKQQ(trans.GetChild(i));
			}
			if (trans.tag.StartsWith("xxtk_kqq")) {
				Destroy(trans.gameObject);
			}
		}
		/// <summary>
		/// 是否低速
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public static bool isLittleVelocity(GameObject obj)
		{
			// Below 0.5 units per second counts as slow. An object without a rigidbody is never
			// slow, so CanBreakGlass returns true for it.
			Rigidbody rigidbody = obj.GetComponent<Rigidbody>();
			if (rigidbody != null) {
				return rigidbody.velocity.magnitude < 0.5f;
			}
			return false;
		}
		public static bool CanBreakGlass(GameObject ammo)
		{
			return !isLittleVelocity(ammo);
		}
		#endregion
	}
}
