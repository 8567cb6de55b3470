/*
 * Game-wide controller kept as one persistent instance. Awake starts the network time lookup,
 * reads the channel flags and runs the signature check. If the check succeeds, the game loads
 * strings, configs and player data, sets up screen and audio, and shows the main UI in the stored
 * language. The same instance then hosts the coroutines for scene loads behind a loading window,
 * resource and audio loads cached in static dictionaries, a 0.1 s player-data save loop and the
 * time requests. GameData beside it keeps settings in memory and in prefixed PlayerPrefs keys.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using FairyGUI;
using FairyGUI.Utils;
using UnityEngine.Events;
using System.Text;
using UnityEngine.Networking;

namespace HitBall
{
	public class GameCtrl : MonoBehaviour
    {
        /// <summary>
        /// Set by the first Awake; the static helpers below call through it, so they need that
        /// Awake to have run.
        /// </summary>
        public static GameCtrl inst { get; private set; }
        /// <summary>
        /// These defaults hold unless Awake finds a non-empty channel, which then sets the first
        /// three from its text.
        /// </summary>
        public static bool isTestEnabled = true; // 开启测试模式
        public static bool isTestAd = true; // 测试模式下打开广告
        public static bool isOverSeaVersion = false; // 海外版为true
        public static bool isChouJiangEnabled = true; // 选关界面的抽奖按钮摊关闭，可开启
        /// <summary>
        /// Stored through GameData, so the value survives restarts under the key
        /// HIT_BALL_removed_ad.
        /// </summary>
        public static bool isRemoveAD
        {
            get { return GameData.GetBool("removed_ad", false); }
            set { GameData.SetBool("removed_ad", value); }
        }
        /// <summary>
        /// A layer counts as showing when it has any child; the revive countdown and the back key
        /// check these.
        /// </summary>
        public static bool isShowingLayerGuide { get { return LayerManager.getInst().getLayer("Guide").numChildren > 0; } }
        public static bool isShowingLayerTop { get { return LayerManager.getInst().getLayer("Top").numChildren > 0; } }
        public static bool isShowingLayerUpperWindow { get { return isShowingLayerTop || isShowingLayerGuide; } }
        /// <summary>
        /// Time since the last handled back press; it starts at 0, so Escape is also ignored for
        /// the first second.
        /// </summary>
        private float delayTimeForBackKey = 0f;
        private float DELAY_FOR_BACK_KEY = 1f;
        private void Awake()
        {
            Debug.Log("@@@@@@@@@@@@@@@@@ GameCtrl Awake");
            // Any later GameCtrl destroys its own object, and the first one is kept.
            if (inst != null)
            {
                DestroyImmediate(gameObject);
                return;
            }
            inst = this;
            // Started before the signature check, so the time lookup runs whatever its outcome.
            GetDateTimeFromNet();

            string channel = PlatformUtils.GetChannel();
            Debug.Log("GetChannel = " + channel);
            if (!string.IsNullOrEmpty(channel))
            {
                // These are substring checks: a channel containing "testad" also contains "test",
                // so it turns on both flags, while "bh" must match exactly.
                isTestEnabled = channel.Contains("test");
                isTestAd = channel.Contains("testad");
                isOverSeaVersion = channel.Contains("google");
                if (channel == "bh")
                {
                    DataConfig.SetBanhaoPingce();
                }
            }
            Debug.Log("isTestEnabled = " + isTestEnabled);
            Debug.Log("isTestAd = " + isTestAd);
            Debug.Log("isOverSeaVersion = " + isOverSeaVersion);

            // The overseas build skips the signature check and starts at once.
            if (!isOverSeaVersion)
            {
                Wb.CoreManager.Instance.CheckSignature(onCheckSignatureSucc, onCheckSignatureFail);
            }
            else
            {
                onCheckSignatureSucc();
            }
        }

        private void onCheckSignatureSucc()
        {
            // Strings and configs are loaded before player data and the UI setup; SetLanguage
            // comes last, since it also shows the main UI.
            GameStrings.Load();
            BaseWindow.eventNameOnOpen = "WINDOW_OPENED";
            DataConfig.LoadConfigs();
            DataConfig.SetChapterConfigVer(4, DataConfig.CHAPTER_COUNT_NEW_PLAYER);
            PlayerData.Init();
            PlayerLab.inst.SetDoingId(PlayerLab.inst.doingId);
            init();
            // Uses the saved language if there is one; otherwise "en" for the overseas build and
            // "cn" for any other.
            SetLanguage(GameData.GetString("opt_language", isOverSeaVersion ? "en" : "cn"));

            // Keys are enabled on the platform side once, 3 s after start-up.
            Timers.inst.Add(3, 1, (o)=> { PlatformUtils.SetKeyEnable(); });
        }
        
        private void onCheckSignatureFail()
        {
            // Only logs, so none of the start-up in onCheckSignatureSucc runs and no UI is shown.
            Debug.Log("@@@@@@@@@@@@@@@@@ SignatureVerify Is NOT Correct");
        }

        /// <summary>
        /// Sets the language without opening any UI; SetLanguage adds the ShowMainUI call.
        /// </summary>
        public static void InitLanguage(string lan)
        {
            Languages.SetLanguage(lan);
            HitBallUI.SetCurrentLanguage();
        }
        public static void SetLanguage(string lan) 
        {
            InitLanguage(lan);
            HitBallUI.ShowMainUI();
        }

        void init()
        {
            Application.targetFrameRate = 60;
            Input.multiTouchEnabled = false;
            // The UI is laid out for a 750×1334 design size and scaled to match the screen's width
            // or height.
            GRoot.inst.SetContentScaleFactor(750, 1334, UIContentScaler.ScreenMatchMode.MatchWidthOrHeight);
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                // Applies only in the Windows editor: a 540×960 window.
                Screen.SetResolution(540, 960, false);
            }
            UIConfig.defaultFont = FontManager.GetFont("DIN-Medium").name;
            // Kept across scene loads, which the scene coroutines and static caches here rely on.
            UnityEngine.Object.DontDestroyOnLoad(gameObject);
            StartCoroutine(procPlayerDataTimer());

            // OPT_SOUND is seeded in memory by GameData's static constructor with a default of
            // true, so sound on means not muted.
            SetMute(!GameData.GetData<bool>(GameData.OPT_SOUND));
        }

        private void OnApplicationFocus(bool isFocus)
        {
            if(isFocus)
            {
                EventManager.GetInstance.DispatchEvent("GET_FOCUS", null);
            }
            else
            {
                EventManager.GetInstance.DispatchEvent("LOSS_FOCUS", null);
            }
        }

        void Update()
        {
            delayTimeForBackKey += Time.deltaTime;
            // Escape is handled at most once per second, and a press that comes sooner is dropped
            // without resetting the timer.
            if (Input.GetKeyDown(KeyCode.Escape) && delayTimeForBackKey >= DELAY_FOR_BACK_KEY)
            {
                delayTimeForBackKey = 0;
                // With a platform exit dialog, an exit ad also opens unless ads were removed.
                // Without one, the game's own exit tip is shown, but not while a guide is on
                // screen.
                if (PlatformUtils.IsSupportExit())
                {
                    PlatformUtils.OpenExitGame();
                    if (isRemoveAD == false)
                    {
                        ADUtils.OpenAd("exit_game");
                    }
                }
                else
                {
                    if (isShowingLayerGuide == false)
                    {
                        TipExitGameWin.Show();
                    }
                }
            }
        }

        //-----------------------------------------------------
        // 定时保存玩家数据
        private IEnumerator procPlayerDataTimer()
        {
            // Runs for the object's whole life: every 0.1 s it advances the player timers and
            // writes PlayerPrefs to disk.
            while (true)
            {
                PlayerData.me.procTime100ms();
                PlayerPrefs.Save();
                yield return new WaitForSeconds(0.1f);
            }
        }
        //-----------------------------------------------------
        // scene 操作 
        public static void GoMainScene(Callback callback = null)
        {
            // The callback runs after the scene has loaded and the main UI is shown.
            GoScene("Hitball_Main", ()=> 
            {
                HitBallUI.ShowMainUI();
                callback?.Invoke();
            });
        }
        public static void GoBattleScene(int sceneId, Callback callback = null)
        {
            // Scene names end in the id, so 3 loads "Hitball_Battle3".
            GoScene("Hitball_Battle" + sceneId, ()=> 
            {
                HitBallUI.ShowBattleUI(sceneId);  
                callback?.Invoke();
            });
        }
        public static void GoScene(string sceneName, Callback callback = null)
        {
            // Requires inst, which is set in Awake.
            inst.LoadSceneAsync(sceneName, callback);            
        }
        public void LoadSceneAsync(string sceneName, Callback callback = null)
        {
            StartCoroutine(doLoadSceneAsync(sceneName, callback));
        }
        private IEnumerator doLoadSceneAsync(string sceneName, Callback callback = null)
        {
            {
                // The loading window opens first and gets the load progress each frame until the
                // load is done. It is closed before the callback runs.
                LoadingWin loadingWin = new LoadingWin();
                var opr = SceneManager.LoadSceneAsync(sceneName);
                while(!opr.isDone)
                {
                    if(loadingWin != null)
                    {
                        loadingWin.Set(opr.progress);
                    }
                    yield return new WaitForEndOfFrame();
                }
                loadingWin.Close();
            }
            callback?.Invoke();
        }


        //------------------------------------------------------------------
        // resources 操作
        // 加载资源
        static Dictionary<string, GameObject> effectPrefabs = new Dictionary<string, GameObject>();
        /// <summary>
        /// Effect, battle-effect and ammo prefabs are cached in static dictionaries for the app's
        /// life, while tank and chapter prefabs are loaded again on every call.
        /// </summary>
        private const string resEffectPath = "hitball/effects/";
        static Dictionary<string, GameObject> battleEffectPrefabs = new Dictionary<string, GameObject>();
        private const string resBattleEffectPath = "hitball/effects_battle/";
        static Dictionary<int, GameObject> ammoPrefabs = new Dictionary<int, GameObject>();
        private const string resAmmoPath = "hitball/ammos/";
        private const string resTankPath = "hitball/tanks/";
        private const string resChapterPath = "hitball/chapters/";

        public void LoadResource(string path, Callback<UnityEngine.Object> callback)
        {
            // Synchronous, so the callback runs before this method returns.
            var p = Resources.Load(path);
            if(callback != null)
            {
                callback(p);
            }
        }
        public void LoadResourceAsync(string path, Callback<UnityEngine.Object> callback)
        {
            StartCoroutine(loadResource(path, callback));
        }
        private IEnumerator loadResource(string path, Callback<UnityEngine.Object> callback)
        {
            // The request is polled once per frame, and the callback gets the asset when it
            // completes.
            var req = Resources.LoadAsync(path);
            while(!req.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            if(callback != null)
            {
                callback(req.asset);
            }
        }

        public void GetEffectPrefab(string name, Callback<GameObject> callback = null)
        {
            GameObject prefab;
            // A cached prefab goes to the callback at once. Otherwise the cache is filled only
            // when the async load ends, so calls made before then each start their own load.
            if(effectPrefabs.TryGetValue(name, out prefab))
            {
                if(callback != null)
                {
                    callback(prefab);
                }
                return;
            }
            LoadResourceAsync(resEffectPath + name, (UnityEngine.Object o) => 
            {
                Debug.Log("load resource name: " + name);
                prefab = o as GameObject;
                // The prefab is renamed to its key; battle effects below keep their asset name.
                prefab.name = name;
                effectPrefabs[name] = prefab;
                if(callback != null)
                {
                    callback(prefab);
                }
            });
        }
        public void GetBattleEffectPrefab(string name, Callback<GameObject> callback = null)
        {
            GameObject prefab;
            if(battleEffectPrefabs.TryGetValue(name, out prefab))
            {
                if(callback != null)
                {
                    callback(prefab);
                }
                return;
            }
            LoadResourceAsync(resBattleEffectPath + name, (UnityEngine.Object o) => 
            {
                prefab = o as GameObject;
                battleEffectPrefabs[name] = prefab;
                if(callback != null)
                {
                    callback(prefab);
                }
            });
        }
        public void GetAmmoPrefab(int id, Callback<GameObject> callback = null)
        {
            GameObject prefab;
            if(ammoPrefabs.TryGetValue(id, out prefab))
            {
                if(callback != null)
                {
                    callback(prefab);
                }
                return;
            }
            // Ammo prefabs are keyed by the int id but loaded from its decimal text, so 12 loads
            // "hitball/ammos/12".
            string name = id.ToString();
            LoadResourceAsync(resAmmoPath + name, (UnityEngine.Object o) => 
            {
                prefab = o as GameObject;
                prefab.name = name;
                ammoPrefabs[id] = prefab;
                if(callback != null)
                {
                    callback(prefab);
                }
            });
        }
        public void GetTankPrefab(int id, Callback<GameObject> callback = null)
        {
            GameObject prefab;
            // Pads to two digits: id 7 becomes "07", and 123 stays "123".
            string name = string.Format("{0:00}", id);
            LoadResource(resTankPath + name, (UnityEngine.Object o) => 
            {
                prefab = o as GameObject;
                prefab.name = name;
                if(callback != null)
                {
                    callback(prefab);
                }
            });
        }
        public void GetTankPrefabAsync(int id, Callback<GameObject> callback = null)
        {
            GameObject prefab;
            string name = string.Format("{0:00}", id);
            LoadResourceAsync(resTankPath + name, (UnityEngine.Object o) => 
            {
                prefab = o as GameObject;
                prefab.name = name;
                if(callback != null)
                {
                    callback(prefab);
                }
            });
        }
        /// <summary>
        /// With isAsync false the prefab loads at once and the callback runs before returning; the
        /// default loads over later frames.
        /// </summary>
        public void GetChapterPrefab(int id, Callback<GameObject> callback = null, bool isAsync = true)
        {
            GameObject prefab;
            string name = id.ToString();
            Callback<UnityEngine.Object> cb = (UnityEngine.Object o) => 
            {
                prefab = o as GameObject;
                prefab.name = name;
                if(callback != null)
                {
                    callback(prefab);
                }
            };
            if(isAsync)
            {
                LoadResourceAsync(resChapterPath + name, cb);
            }
            else
            {
                LoadResource(resChapterPath + name, cb);
            }
        }


        //------------------------------------------------------------------------
        // 声音
        private static string resSourndPath = "hitball/sounds/";
        static Dictionary<string, AudioClip> audioClips = new Dictionary<string, AudioClip>();
        public void GetAudioClip(string name, Callback<AudioClip> callback = null)
        {
            AudioClip clip;
            // Uses the same caching as the prefabs: the first play of a sound waits for its async
            // load, and later plays start at once.
            if(audioClips.TryGetValue(name, out clip))
            {
                if(callback != null)
                {
                    callback(clip);
                }
                return;
            }
            LoadResourceAsync(resSourndPath + name, (UnityEngine.Object o) => 
            {
                clip = o as AudioClip;
                audioClips[name] = clip;
                if(callback != null)
                {
                    callback(clip);
                }
            });
        }

        public static void SetMute(bool isMute)
        {
            GameAudio.inst.isMute = isMute;
        }

        public static void PlayShortSound(string soundName)
        {
            inst.GetAudioClip(soundName, (AudioClip clip)=>
            {
                GameAudio.PlayShortSound(clip);
            });
        }

        /// <summary>
        /// The sound name also serves as the music key that StopMusic takes.
        /// </summary>
        public static void PlayMusic(string soundName)
        {
            inst.GetAudioClip(soundName, (AudioClip clip)=>
            {
                GameAudio.PlayMusic(soundName, clip);
            });
        }
        public static void StopMusic(string soundName)
        {
            GameAudio.StopMusic(soundName);
        }

        public static void StopAllMusic()
        {
            GameAudio.StopAllMusic();
        }

        public static void StopAll()
        {
            GameAudio.StopAll();
        }

        //----------------------------------------------
        // 震动
        public static void Shock()
        {
            // If the platform call throws, Unity's built-in vibration is used instead.
            try
            {
                PlatformUtils.ShockPhone();
            }
            catch(Exception)
            {
                Handheld.Vibrate();
            }
        }

        //----------------------
        // 网络时间 和 时区相关
        public static bool hasDetectDateTime = false;
        /// <summary>
        /// Holds the clock time at app start, so the current time is this plus Time.time. Until a
        /// network time arrives, it is the device clock read when the class loads and again in
        /// GetDateTimeFromNet.
        /// </summary>
        static DateTime datetimeStart = System.DateTime.Now;
        const int DATE_DETECT_TIMEOUT = 5;
        /// <summary>
        /// When the HITBALL_TIME_URL environment variable is set, it alone replaces the built-in
        /// list.
        /// </summary>
        static string timeUrl = Environment.GetEnvironmentVariable("HITBALL_TIME_URL");
        static string[] dateUrls = !string.IsNullOrEmpty(timeUrl) ? new string[] { timeUrl } : new string[]
        { 
            "https://cfg.time-service.example/getTime",
            "https://en.time-service.example/getTime",
            "http://www.baidu.com",
        };
        public static bool TryGetTimeNow(out DateTime dt)
        {
            // Returns false when no network time has arrived, and dt is then the device start time
            // with no elapsed time added.
            dt = datetimeStart;
            if(hasDetectDateTime)
            {
                dt = dt.AddSeconds(Time.time);
            }
            return hasDetectDateTime;
        }
        public static bool TryGetTimeToday(out DateTime dt)
        {
            dt = datetimeStart;
            if(hasDetectDateTime)
            {
                dt = dt.AddSeconds(Time.time);
            }
            // Cut to midnight of the same day.
            dt = dt.Date;
            return hasDetectDateTime;
        }
        private void GetDateTimeFromNet()
        {
            datetimeStart = System.DateTime.Now; //预定
            datetimeStart.AddSeconds(-Time.time); // 距离启动时间
            StartCoroutine(tryGetDateTimeFromNet());
        }
        IEnumerator tryGetDateTimeFromNet()
        {
            // Every 6 s (the 5 s timeout plus 1), it fires one request to each URL at once, until
            // one of them sets hasDetectDateTime.
            while(!hasDetectDateTime)
            {
                foreach(string url in dateUrls)
                {
                    StartCoroutine(requestDateTime(url));
                }
                yield return new WaitForSeconds(DATE_DETECT_TIMEOUT + 1);
            }
        }
        IEnumerator requestDateTime(string url)
        {
            // Skips the request when another one has already succeeded.
            if(hasDetectDateTime == false)
            {
                using (UnityWebRequest wr = new UnityWebRequest(url))
                {
                    wr.timeout = DATE_DETECT_TIMEOUT;
                    Debug.Log("getting datetime from url : " + wr.url);
                    yield return wr.SendWebRequest();
                    if (wr.isNetworkError || wr.isHttpError)
                    {
                        Debug.Log("get datetime failed from url : " + wr.url);
                        Debug.Log(wr.error);
                    }
                    else 
                    {
                        // Parsed apart, so a late or unparsable answer leaves datetimeStart as it is.
                        DateTime dateNet;
                        // The time comes from the HTTP Date response header, not from the body.
                        if(DateTime.TryParse(wr.GetResponseHeader("Date"), out dateNet))
                        {
                            // The first parsed answer wins and announces HAVE_DETECT_DATETIME;
                            // later ones only log.
                            if(!hasDetectDateTime)
                            {
                                datetimeStart = dateNet.AddSeconds(-Time.time);
                                hasDetectDateTime = true;
                                Debug.Log("get datetime " + datetimeStart + " from url : " + wr.url);
                                EventManager.GetInstance.DispatchEvent("HAVE_DETECT_DATETIME", null);
                            }
                            else
                            {
                                Debug.Log("get datetime but slow from url : " + wr.url);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Keeps data in two stores: an in-memory dictionary through GetData and SetData, and
    /// PlayerPrefs through the typed getters and setters, whose keys all get the HIT_BALL_ prefix.
    /// </summary>
    public class GameData
    {
        // key 集合
        public const string OPT_SOUND = "opt_sound";
        public const string OPT_SHAKE = "opt_shake";
        public const string OPT_LANGUAGE = "opt_language";

        const string DATA_NAME_PREF = "HIT_BALL_";
        static Dictionary<string, object> datas = new Dictionary<string, object>();
        /// <summary>
        /// When GameData is first used, it seeds the in-memory sound and shake options from
        /// PlayerPrefs, both defaulting to on.
        /// </summary>
        static GameData()
        {
            // 初始化本地数据，如果没有,则默认打开
            SetData(OPT_SHAKE, GetBool(OPT_SHAKE, true));
            SetData(OPT_SOUND, GetBool(OPT_SOUND, true));
        }
        public static T GetData<T>(string name)
        {
            object data = null;
            datas.TryGetValue(name, out data);
            return (T)data;
        }
        public static void SetData<T>(string name, T value)
        {
            // An empty name or a null value is ignored, and any earlier entry stays in place.
            if(string.IsNullOrEmpty(name) || value == null)
            {
                return;
            }
            datas[name] = value;
        }


        // 非内存数据读取（方便全局读取）的local缓存
        public static void Delete(string name)
        {
            // Not saved here; GameCtrl's save loop writes PlayerPrefs every 0.1 s.
            PlayerPrefs.DeleteKey(DATA_NAME_PREF + name);
        }

        public static void DeleteAll()
        {
            // Clears every PlayerPrefs key, not just those with the HIT_BALL_ prefix, and saves at
            // once.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        public static int GetInt(string name, int defaultValue = 0)
        {
            return PlayerPrefs.GetInt(DATA_NAME_PREF + name, defaultValue);
        }

        public static void SetInt(string name, int value)
        {
            PlayerPrefs.SetInt(DATA_NAME_PREF + name, value);
        }


        public static bool GetBool(string name, bool defaultValue = false)
        {
            // Stored as 1 or 0, and any other stored int, such as 2, reads as false.
            return PlayerPrefs.GetInt(DATA_NAME_PREF + name, defaultValue ? 1 : 0) == 1;
        }

        public static void SetBool(string name, bool value)
        {
            PlayerPrefs.SetInt(DATA_NAME_PREF + name, value ? 1 : 0);
        }

        
        public static float GetFloat(string name, float defaultValue = 0)
        {
            return PlayerPrefs.GetFloat(DATA_NAME_PREF + name, defaultValue);
        }

        public static void SetFloat(string name, float value)
        {
            PlayerPrefs.SetFloat(DATA_NAME_PREF + name, value);
        }

        public static string GetString(string name, string defaultValue = "")
        {
            return PlayerPrefs.GetString(DATA_NAME_PREF + name, defaultValue);
        }

        public static void SetString(string name, string value)
        {
            PlayerPrefs.SetString(DATA_NAME_PREF + name, value);
        }
    }
}
