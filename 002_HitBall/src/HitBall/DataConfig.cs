/*
 * Reads one JSON text resource into ConfigTables through Unity's JsonUtility, then copies each
 * table array into static dictionaries or lists inside DataConfig. The rest of the game reads
 * those collections through Get* lookups, which return null on a missing key. LoadConfigs must run
 * first, because every Load* method reads the static tables field, which stays null until then;
 * isLoaded turns later calls into no-ops. The DO* classes are the record shapes the JSON fills;
 * several of them turn string prices into cached LargeNum values. The item table is split by
 * type_id into a time-item map and two buff maps, and the chapter configs can be reloaded for
 * another version through SetChapterConfigVer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HitBall
{
	/// <summary>
	/// JsonUtility fills each array from the JSON key with the same name, so renaming a field
	/// changes which JSON key it reads.
	/// </summary>
	[Serializable]
	public class ConfigTables
	{
		public DOSignIn[] signs;
		public DOPlayerLevel[] levels;
		public DOTank[] tanks;
		public DOPaoDan[] ammos;
		public DORandomTank[] random_tank;
		public DOTankUpFree[] free_tank_upgrade;
		public DOChapter[] chapters; 
		public DOChapterConfig[] fixed_chapters;
		public DOChapterCashPoint[] chapter_cash_points;
		public DOLvCheng[] trips;
		public DOOfflineReward[] offline_income;
		public DOItem[] items;
		public DOAirDrop[] air_drops;
		public DOAirDropTime[] air_drop_times;
		public DOLab[] labs;
		public DOLabTask[] lab_tasks;
		public DOShop[] shops;
		public DOEndless[] endless;
		public DOConstants[] consts;
		public DOCashRange[] cash_ranges;
		public DOCashTask[] cash_tasks;

        /// <summary>
        /// Scans consts in order, so the first record with a matching key wins; an absent key
        /// returns 0, the same result as a constant stored as 0.
        /// </summary>
        public int ConstIntValue(string key)
        {
            foreach (DOConstants c in this.consts)
            {
                if (c.key == key)
                {
                    return c.intValue;
                }
            }
            return 0;
        }
        /// <summary>
        /// Same scan as ConstIntValue, but returns the empty string when no key matches.
        /// </summary>
        public string ConstStringValue(string key)
        {
            foreach (DOConstants c in this.consts)
            {
                if (c.key == key)
                {
                    return c.strValue;
                }
            }
            return "";
        }
		/// <summary>
		/// Splits the constant's string value on commas and parses each piece, so "1,2,3" gives
		/// [1,2,3]; a missing or empty value gives null rather than an empty array.
		/// </summary>
		public int[] ConstIntValues(string key)
		{
			string str = ConstStringValue(key);
			if (string.IsNullOrEmpty(str))
			{
				return null;
			}

			string [] rates = str.Split(',');
			int [] rslt = new int[rates.Length];
			for(int i = 0; i < rates.Length; i++)
			{
				// int.Parse throws FormatException on any piece that is not a number, including
				// the empty piece left by a trailing comma as in "1,2,".
				rslt[i] = int.Parse(rates[i]);
			}
			return rslt;
		}
	}

	public class DataConfig {
		public const int AMMO_MASS_BASE = 10;
		/// <summary>
		/// Resource name passed to Resources.Load in LoadConfigs.
		/// </summary>
		private const string JSON_FILE = "xxtk";
		/// <summary>
		/// Null until LoadConfigs parses the resource; every Load* method reads it, so calling one
		/// of them earlier throws NullReferenceException.
		/// </summary>
		private static ConfigTables tables;
		/// <summary>
		/// Starting balances are kept as formatted strings with comma separators; SetBanhaoPingce
		/// overwrites both of them.
		/// </summary>
		public static string NEW_PLAYER_GOLD = "20,000";
		public static string NEW_PLAYER_DIAMOND = "0";
		public static bool isBanhaoPingce = false;
		/// <summary>
		/// Sets the flag and raises both starting values; nothing in this class sets them back.
		/// </summary>
		public static void SetBanhaoPingce()
		{
			isBanhaoPingce = true;
			NEW_PLAYER_GOLD = "20,000,000";
			NEW_PLAYER_DIAMOND = "2,000";
		}

		public static int QUICK_BUY_TANK_LIMIT = 5;

		/// <summary>
		/// Counts the loaded dictionary, so it reads 0 until LoadAirDrops has run; the other
		/// *_COUNT properties behave the same way.
		/// </summary>
		public static int AIRDROP_COUNT
		{
			get { return airDrops.Count; }
		}
		public static int AIRDROP_NEED_LEVEL = 5;
		public static Dictionary<int, DOAirDrop> airDrops = new Dictionary<int, DOAirDrop>();
		/// <summary>
		/// TryGetValue leaves the out value null on a miss, so an unknown id yields null instead of
		/// an exception; every Get* lookup here follows this pattern.
		/// </summary>
		public static DOAirDrop GetAirDrop(int id)
		{
			DOAirDrop it = null;
			airDrops.TryGetValue(id, out it);
			return it;
		}
		/// <summary>
		/// Clearing first lets the loader run again without duplicate-key errors; Dictionary.Add
		/// still throws ArgumentException if two records in the table share an id.
		/// </summary>
		public static void LoadAirDrops()
		{
			airDrops.Clear();
			foreach (DOAirDrop v in tables.air_drops) {
				airDrops.Add(v.id, v);
			}
		}

		/// <summary>
		/// An index outside the array falls back to record 0, so both i = -1 and i = Length return
		/// the first entry; an empty table throws on the first line whatever i is.
		/// </summary>
		public static DOAirDropTime GetAirDropTime(int i)
		{
			DOAirDropTime it = tables.air_drop_times[0];
			if (i >=0 && i < tables.air_drop_times.Length) {
				it = tables.air_drop_times[i];
			}
			return it;
		}

		public static int OFFLINE_REWARD_COUNT
		{
			get { return offlineRewards.Count; }
		}
		public static Dictionary<int, DOOfflineReward> offlineRewards = new Dictionary<int, DOOfflineReward>();
		public static DOOfflineReward GetOfflineReward(int id)
		{
			DOOfflineReward it = null;
			offlineRewards.TryGetValue(id, out it);
			return it;
		}
		public static void LoadOfflineRewards()
		{
			offlineRewards.Clear();
			foreach (DOOfflineReward v in tables.offline_income) {
				offlineRewards.Add(v.id, v);
			}
		}

		public static int TANK_UP_FREE_COUNT
		{
			get { return tankUpFrees.Count; }
		}
		public static Dictionary<int, DOTankUpFree> tankUpFrees = new Dictionary<int, DOTankUpFree>();
		public static DOTankUpFree GetTankUpFree(int id)
		{
			DOTankUpFree it = null;
			tankUpFrees.TryGetValue(id, out it);
			return it;
		}
		/// <summary>
		/// Keyed by minus_level instead of an id, so GetTankUpFree expects a minus_level value.
		/// </summary>
		public static void LoadTankUpFrees()
		{
			tankUpFrees.Clear();
			foreach (DOTankUpFree v in tables.free_tank_upgrade) {
				tankUpFrees.Add(v.minus_level, v);
			}
		}

		public static int RANDOM_TANK_CFG_COUNT
		{
			get { return randomTanks.Count; }
		}
		public static int RANDOM_TANK_TIME_MIN = 25;
		public static int RANDOM_TANK_TIME_MAX = 30;
		public static Dictionary<int, DORandomTank> randomTanks = new Dictionary<int, DORandomTank>();
		public static DORandomTank GetRandomTank(int id) 
		{
			DORandomTank it = null;
			randomTanks.TryGetValue(id, out it);
			return it;
		}
		/// <summary>
		/// Keyed by unlock_tankNum, so GetRandomTank takes that count rather than a record id.
		/// </summary>
		public static void LoadRandomTanks()
		{
			randomTanks.Clear();
			foreach (DORandomTank v in tables.random_tank) {
				randomTanks.Add(v.unlock_tankNum, v);
			}
		}

		public static int TIME_ITEM_COUNT
		{
			get { return timeItems.Count; }
		}
		public static int TIME_ITEM_NEED_LEVEL = 6;
		public static Dictionary<int, DOItem> timeItems = new Dictionary<int, DOItem>();
		public static DOItem GetTimeItem(int id)
		{
			DOItem it = null;
			timeItems.TryGetValue(id, out it);
			return it;
		}
		/// <summary>
		/// Keeps only items whose type_id is ITEM_TYPE_TIME. The two buff loaders below read the
		/// same items table and filter by their own type, so an item lands in at most one of the
		/// three maps, and items of other types are not indexed here.
		/// </summary>
		public static void LoadTimeItems()
		{
			timeItems.Clear();
			foreach (DOItem v in tables.items) {
				if (v.type_id == DOItem.ITEM_TYPE_TIME) {
					timeItems.Add(v.id, v);
				}
			}
		}

		public static int TANK_SHOUYI_BUFF_COUNT
		{
			get { return tankShouYiBuffs.Count; }
		}
		public static Dictionary<int, DOTankBuffShouYi> tankShouYiBuffs = new Dictionary<int, DOTankBuffShouYi>();
		public static DOTankBuffShouYi GetTankShouYiBuff(int id)
		{
			DOTankBuffShouYi it = null;
			tankShouYiBuffs.TryGetValue(id, out it);
			return it;
		}
		/// <summary>
		/// Wraps each matching item in a new DOTankBuffShouYi, using value as the rate; reading
		/// PriceGold here builds and caches the item's LargeNum.
		/// </summary>
		public static void LoadTankShouYiBuffs()
		{
			tankShouYiBuffs.Clear();
			foreach (DOItem v in tables.items) {
				if (v.type_id == DOItem.ITEM_TYPE_TANK_BUFF_SHOUYI) {
					tankShouYiBuffs.Add(v.id, new DOTankBuffShouYi(v.id, v.value, v.PriceGold, v.icon));
				}
			}
		}

		public static int TANK_PRICE_BUFF_COUNT
		{
			get { return tankPriceBuffs.Count; }
		}
		public static Dictionary<int, DOTankBuffPrice> tankPriceBuffs = new Dictionary<int, DOTankBuffPrice>();
		public static DOTankBuffPrice GetTankPriceBuff(int id)
		{
			DOTankBuffPrice it = null;
			tankPriceBuffs.TryGetValue(id, out it);
			return it;
		}
		/// <summary>
		/// Same as the other buff loader, except the DOTankBuffPrice constructor appends a suffix
		/// to the icon name.
		/// </summary>
		public static void LoadTankPriceBuffs()
		{
			tankPriceBuffs.Clear();
			foreach (DOItem v in tables.items) {
				if (v.type_id == DOItem.ITEM_TYPE_TANK_BUFF_PRICE) {
					tankPriceBuffs.Add(v.id, new DOTankBuffPrice(v.id, v.value, v.PriceGold, v.icon));
				}
			}
		}

		public static int SIGN_DAY_COUNT
		{
			get { return signIns.Count; }
		}
		public static Dictionary<int, DOSignIn> signIns = new Dictionary <int, DOSignIn>();
		public static DOSignIn GetSignIn(int day)
		{
			DOSignIn it = null;
			signIns.TryGetValue(day, out it);
			return it;
		}
		/// <summary>
		/// Keyed by the record's day, so GetSignIn takes a day number.
		/// </summary>
		public static void LoadSignIns()
		{
			signIns.Clear();
			foreach (DOSignIn v in tables.signs) {
				signIns.Add(v.day, v);
			}
		}

		public static int LEVEL_MIN = 1;
		public static int  LEVEL_COUNT
		{
			get { return levels.Count; }
		}
		public static Dictionary<int, DOPlayerLevel> levels = new Dictionary<int, DOPlayerLevel>();
		public static DOPlayerLevel GetLevel(int level)
		{
			DOPlayerLevel it = null;
			levels.TryGetValue(level, out it);
			return it;
		}
		/// <summary>
		/// Keyed by user_level, so GetLevel takes a level number.
		/// </summary>
		public static void LoadPlayerLevels()
		{
			levels.Clear();
			foreach (DOPlayerLevel v in tables.levels) {
				levels.Add(v.user_level, v);
			}
		}

		public static int TANK_COUNT
		{
			get { return tanks.Count; }
		}
		/// <summary>
		/// Returns the same value as TANK_COUNT; it equals the largest id only when tank ids run
		/// from 1 to N without gaps.
		/// </summary>
		public static int TANK_ID_MAX
		{
			get { return tanks.Count; }
		}
		public static Dictionary<int, DOTank>  tanks = new Dictionary<int, DOTank>();
		public static DOTank GetTank(int tankId)
		{
			DOTank it = null;
			tanks.TryGetValue(tankId, out it);
			return it;
		}
		public static int TANK_UNBOX_SECONDS = 15;

		/// <summary>
		/// Ignores the tank table and just offsets the id, so id 3 gives 53.
		/// </summary>
		public static int GetTankPower(int tankId)
		{
			return tankId+50;
		}
		public static void LoadTanks()
		{
			tanks.Clear();
			foreach (DOTank v in tables.tanks) {
				tanks.Add(v.id, v);
			}
		}

		public static int AMMO_COUNT {
			get { return ammos.Count; }
		}
		public static Dictionary<int, DOPaoDan>  ammos = new Dictionary<int, DOPaoDan>();
		public static DOPaoDan GetPaoDan(int id)
		{
			DOPaoDan it = null;
			ammos.TryGetValue(id, out it);
			return it;
		}
		public static void LoadPaoDans()
		{
			ammos.Clear();
			foreach (DOPaoDan v in tables.ammos) {
				ammos.Add(v.id, v);
			}
		}

		public static int LV_CHENG_COUNT
		{
			get { return lvChengs.Count; }
		}
		public static Dictionary<int, DOLvCheng> lvChengs = new Dictionary<int, DOLvCheng>();
		public static DOLvCheng GetLvCheng(int id)
		{
			DOLvCheng lvCheng = null;
			lvChengs.TryGetValue(id, out lvCheng);
			return lvCheng;
		}
		public static void LoadLvChengs()
		{
			lvChengs.Clear();
			// Reads the trips array and keys it by id.
			foreach (DOLvCheng v in tables.trips) {
				lvChengs.Add(v.id, v);
			}
		}

		public static uint DIAMOND_CHAPTER_FINISHED = 2;
		public static int CHAPTER_COUNT
		{
			get { return chapters.Count; }
		}
		public static Dictionary<int, DOChapter> chapters = new Dictionary<int, DOChapter>();
		public static DOChapter GetChapter(int id)
		{
			DOChapter chapter = null;
			chapters.TryGetValue(id, out chapter);
			return chapter;
		}
		/// <summary>
		/// Collects the ids of chapters whose hard_level matches any of the given levels, in
		/// dictionary enumeration order; GetChaptersOfLevel(1, 2) returns both groups. With no
		/// arguments or null, it returns an empty list.
		/// </summary>
		public static List<int> GetChaptersOfLevel(params int[] levels)
		{
			List<int> chapters = new List<int>();
			if (levels != null) {
				// The local list shadows the static field, so the static map has to be named
				// through DataConfig here.
				foreach (var v in DataConfig.chapters) {
					if (Array.Exists(levels, (int x) => {
						return x == v.Value.hard_level;
					})) {
						chapters.Add(v.Key);
					}
				}
			}

			return chapters;
    }
	public static void LoadChapters()
        {
       chapters.Clear();
       foreach (DOChapter v in tables.chapters) {
		chapters.Add(v.id, v);
	}
    }
	/// <summary>
	/// Only fixed_chapters records whose ver equals this value get loaded; the default is 4.
	/// </summary>
	private static int chapterConfigVer = 4;
	public static Dictionary<int, DOChapterConfig> chapterConfigs = new Dictionary<int, DOChapterConfig>();
	public static DOChapterConfig GetChapterConfig(int id)
	{
		DOChapterConfig chapterConfig = null;
		chapterConfigs.TryGetValue(id, out chapterConfig);
		return chapterConfig;
	}
	/// <summary>
	/// Changes the version and reloads at once, passing recordCount through to LoadChapterConfigs.
	/// </summary>
	public static void SetChapterConfigVer(int ver, int recordCount = -1)
	{
		chapterConfigVer = ver;
		LoadChapterConfigs(recordCount);
	}
	/// <summary>
	/// True only while the loaded chapter config version is 3.
	/// </summary>
	public static bool needCheckPerffect
	{
		get { return chapterConfigVer == 3; }
	}
	/// <summary>
	/// Returns -1 when no config exists for id, and also, through GetChapterId, when subChapterId
	/// is outside 1..5.
	/// </summary>
	public static int GetFixedChapterId(int id, int subChapterId)
	{
		DOChapterConfig chapterConfig = GetChapterConfig(id);
		if (chapterConfig != null) {
			return chapterConfig.GetChapterId(subChapterId); 
		}
		return -1;
	}

	/// <summary>
	/// Returns the five chapter ids in slot order, or an empty list when no config exists for id.
	/// </summary>
	public static List<int> GetFixedChapterIds(int id)
	{
		List<int> chapterIds = new List<int>();
		DOChapterConfig chapterConfig = GetChapterConfig(id);
		if (chapterConfig != null) {
			chapterIds.Add(chapterConfig.chapterId1);
			chapterIds.Add(chapterConfig.chapterId2);
			chapterIds.Add(chapterConfig.chapterId3);
			chapterIds.Add(chapterConfig.chapterId4);
			chapterIds.Add(chapterConfig.chapterId5);
		}
		return chapterIds;
	}

	/// <summary>
	/// Walks fixed_chapters in file order, keeps records of the current version keyed by level, and
	/// stops after recordCount matches. With 10 records, 6 of them matching and recordCount 3, the
	/// first 3 matches are kept; a negative or too-large count keeps every match.
	/// </summary>
	public static void LoadChapterConfigs(int recordCount = -1)
	{
		chapterConfigs.Clear();
		if (recordCount < 0 || recordCount > tables.fixed_chapters.Length) {
			recordCount = tables.fixed_chapters.Length;
		}
		foreach (DOChapterConfig v in tables.fixed_chapters) {
			if (v.ver == chapterConfigVer) {
				chapterConfigs.Add(v.level, v);
				// The check runs after Add, so a recordCount of 0 still loads one matching record;
				// two matching records with the same level make Add throw.
				if (chapterConfigs.Count >= recordCount) {
					break;
				}
			}
		}
		Debug.Log("=== chapter config cout " + chapterConfigs.Count);
	}

	public static int CHAPTER_COUNT_NEW_PLAYER = 6;
	public static int ENERGY_EVERY_AMMO = 9;
	public static int ENERGY_MAX_ONCE = 36;
	public static int AMMO_COUNT_FOR_NEW_PLAYER = 5;
	public static int AMMO_COUNT_FOR_PERFFECT = 3;
	public static Dictionary<int, DOChapterCashPoint> chapterCashPoints = new Dictionary<int, DOChapterCashPoint>();
	public static DOChapterCashPoint GetChapterCashPoint(int level)
	{
		DOChapterCashPoint it = null;
		chapterCashPoints.TryGetValue(level, out it);
		return it;
	}
	public static void LoadChapterCashPoints()
	{
		chapterCashPoints.Clear();
		Debug.Log(tables.chapter_cash_points);
		foreach (DOChapterCashPoint v in tables.chapter_cash_points) {
			chapterCashPoints.Add(v.level, v);
		}
	}

	/// <summary>
	/// Kept as a list instead of a dictionary because several records can share one id.
	/// </summary>
	public static List<DOCashRange> cashRanges = new List<DOCashRange>();
	/// <summary>
	/// Builds a new list on every call, in table order; an id with no records gives an empty list.
	/// </summary>
	public static List<DOCashRange> GetCashRangesOf(int id)
	{
		List<DOCashRange> cashs = new List<DOCashRange>();
		foreach (DOCashRange v in DataConfig.cashRanges) {
			if (v.id == id) {
				cashs.Add(v);
			}
		}
		return cashs;
	}

	public static void LoadCashRanges()
	{
		cashRanges.Clear();
		cashRanges.AddRange(tables.cash_ranges);
	}

	public static Dictionary<int, DOCashTask> cashTasks = new Dictionary<int, DOCashTask>();
	public static DOCashTask GetCashTask(int task_id)
	{
		DOCashTask it = null;
		cashTasks.TryGetValue(task_id, out it);
		return it;
	}
	/// <summary>
	/// Keyed by task_id, not by the record's id field, so GetCashTask takes a task_id.
	/// </summary>
	public static void LoadCashTasks()
	{
		cashTasks.Clear();
		foreach (DOCashTask v in tables.cash_tasks) {
			cashTasks.Add(v.task_id, v);
		}
	}

	public static int LAB_COUNT {
		get { return labs.Count; }
	}
	public static int LAB_NEED_LEVEL = 5;
	public static Dictionary<int, DOLab> labs = new Dictionary<int, DOLab>();
	public static DOLab GetLab(int id)
	{
		DOLab it = null;
		labs.TryGetValue(id, out it);
		return it;
	}
	public static void LoadLabs()
	{
		labs.Clear();
		foreach (DOLab v in tables.labs) {
			labs.Add(v.id, v);
		}
	}

	public static Dictionary<int, DOLabTask> labTasks = new Dictionary<int, DOLabTask>();
	public static DOLabTask GetLabTask(int id)
	{
		DOLabTask it = null;
		labTasks.TryGetValue(id, out it);
		return it;
	}
	/// <summary>
	/// Linear scan in dictionary enumeration order; it returns the first task whose key matches, or
	/// null.
	/// </summary>
	public static DOLabTask GetLabTask(string key)
	{
		foreach (var v in labTasks.Values) {
			if (v.key == key) {
				return v;
			}
		}
		return null;
	}
		
	public static void LoadLabTasks()
	{
		labTasks.Clear();

		// Zeroes cash_point on the parsed records themselves, so the same objects then go into
		// labTasks. Because tables is not parsed again, the zeroed values persist across later
		// calls.
		if (GameCtrl.isOverSeaVersion) {
			foreach (DOLabTask v in tables.lab_tasks) {
				v.cash_point = 0;
			}
		}

		foreach (DOLabTask v in tables.lab_tasks) {
			labTasks.Add(v.id, v);
		}
	}

	public static Dictionary<int, DOShop> shops = new Dictionary<int, DOShop>();
	public static DOShop GetShop(int id)
	{
		DOShop it = null;
		shops.TryGetValue(id, out it);
		return it;
	}
	public static void LoadShops()
	{
		shops.Clear();
		foreach (DOShop v in tables.shops) {
			shops.Add(v.id, v);
		}
	}

	/// <summary>
	/// Holds the endless records in table order; GetEndless relies on that order.
	/// </summary>
	public static List<DOEndless> endlesses = new List<DOEndless>();
	/// <summary>
	/// Expects scores in ascending order and returns the last record whose score is at or below the
	/// given score. With scores 100, 200 and 300, a score of 150 gives the 100 record, 50 gives
	/// null and 300 or more gives the last record; an empty list throws at the final index.
	/// </summary>
	public static DOEndless GetEndless(int score)
	{
		for (int i = 0; i < endlesses.Count; i++) {
			if (score < endlesses[i].score) {
				if (i <= 0) {
					return null;
				} else {
					return endlesses[i-1];
				}
			}			
		}
		return endlesses[endlesses.Count-1];
	}
	public static void LoadEndlesses()
	{
		endlesses.Clear();
		foreach (DOEndless v in tables.endless) {
			endlesses.Add(v);
		}
	}
		
	/// <summary>
	/// Set only after every loader has finished, so if one of them throws, the next call parses and
	/// loads everything again; each loader clears its collection first.
	/// </summary>
	public static bool isLoaded {get;private set;}
	public static void LoadConfigs()
	{
		if (isLoaded) {
			return;
		}

		// Resources.Load returns null for a missing asset, and reading .text on that throws; the
		// parsed tables must exist before any of the Load* calls below.
		tables = JsonUtility.FromJson<ConfigTables>(Resources.Load<TextAsset>(JSON_FILE).text);
		LoadSignIns();
		LoadPlayerLevels();
		LoadAirDrops();
		LoadTanks();
		LoadTankShouYiBuffs();
		LoadTankPriceBuffs();
		LoadTimeItems();
		LoadRandomTanks();
		LoadTankUpFrees();
		LoadOfflineRewards();
		LoadPaoDans();

		LoadLvChengs();
		LoadChapters();
		LoadChapterConfigs(); 
		LoadChapterCashPoints();
		LoadCashRanges();
		LoadCashTasks();
		LoadLabs();
		LoadLabTasks();
		LoadShops();
		LoadEndlesses();
		isLoaded = true;

	}
}

	[Serializable]
	public class DOAirDrop : DOWithNameDesc
	{
		public int id;
		public int item_id;
		public ulong price_diamond;
		public float rate;

		public DOAirDrop(int id, float rate, ulong price_diamond)
		{
			this.id = id;
			this.rate = rate;
			this.price_diamond = price_diamond;
		}
	}

	[Serializable]
	public class DOAirDropTime
	{
		public int id;
		/// <summary>
		/// Interval between appearances, read through GetAirDropTime by index.
		/// </summary>
		public ulong appear_interval;      //空投出现间隔
		public float appear_again;   //空投再次出现概率
	}

	[Serializable]
	public class DOCashRange
	{
		public int id;
		public float got1;
		public float got2;
		public float random1;
		public float random2;
	}

	[Serializable]
	public class DOCashTask : DOWithNameDesc
	{
		public int id;
		public int task_id;
		public int amount;
		public int amount_top;
		public float reward_cash;
		public string judge_type;
		public bool ad_get;
	}

	[Serializable]
	public class DOChapter
	{
		public int id;
		public int fire_count;
		public int instance_positon;
		/// <summary>
		/// Defaults to 1; GetChaptersOfLevel matches this field.
		/// </summary>
		public int hard_level = 1;
		public DOChapter(int id, int fire_count, int instance_positon, int hard_level)
		{
			this.id = id;
			this.fire_count = fire_count;
			this.instance_positon = instance_positon;
			this.hard_level = hard_level;
		}
	}
	[Serializable]
	public class DOChapterCashPoint
	{
		public int level;
		public int cash_point;
		public int cash_point_double;
	}
	[Serializable]
	public class DOChapterConfig
	{
		public int ver;
		public int level;
		public int chapterId1;
		public int chapterId2;
		public int chapterId3;
		public int chapterId4;
		public int chapterId5;

		/// <summary>
		/// Filled only by this constructor; GetChapterId reads the five chapterId fields instead of
		/// this list.
		/// </summary>
		public List<int> subChapterIds = new List<int>();

		public DOChapterConfig(int chapterId, params int[] subChapterIds)
		{
			this.level = chapterId;
			this.subChapterIds.AddRange(subChapterIds);
		}

		/// <summary>
		/// Maps slots 1..5 to the matching field; any other value returns -1.
		/// </summary>
		public int GetChapterId(int subChapterId)
		{
			if (subChapterId == 1) {
				return chapterId1;
			}
			if (subChapterId == 2) {
				return chapterId2;
			}
			if (subChapterId == 3) {
				return chapterId3;
			}
			if (subChapterId == 4) {
				return chapterId4;
			}
			if (subChapterId == 5) {
				return chapterId5;
			}
			return -1;
		}
	}

	public class DOChapterFixed
	{
		public int levelId;
		public int subLevelId;
		public int chapterId;
	}
	[Serializable]
	public class DOConstants
	{
		/// <summary>
		/// Matched against the lookup key by ConstIntValue and ConstStringValue; intValue and
		/// strValue are the two forms those methods return.
		/// </summary>
		public string key = "";
		public int intValue;
		public string strValue = "";
	}

	[Serializable]
	public class DOEndless
	{
		public int score;
		public uint award_diamond;
	}

	[Serializable]
	public class DOItem : DOWithNameDesc
	{
		public int id;
		/// <summary>
		/// Defaults to the ShouYi buff type; the loaders compare this field against the constants
		/// below.
		/// </summary>
		public int type_id = ITEM_TYPE_TANK_BUFF_SHOUYI;
		public const int ITEM_TYPE_TANK_BUFF_SHOUYI = 1;
		public const int ITEM_TYPE_TANK_BUFF_PRICE = 2;
		public const int ITEM_TYPE_TIME = 3;
		public const int ITEM_TYPE_ZENGYI = 4;
		public const int ITEM_TYPE_SHOUYI = 5;
		public const int ITEM_TYPE_DIAMONDS = 6;
		public const int ITEM_TYPE_GOLD = 7;
		public const int ITEM_TYPE_TANK = 8;
		public float value;
		public uint need_user_level;
		public string price_gold = "0";
		private LargeNum _price_gold;
		public string icon = "";
		/// <summary>
		/// Converts price_gold into a LargeNum on first access and caches it, so later changes to
		/// the price_gold string are not reflected.
		/// </summary>
		public LargeNum PriceGold {
			get {
				if (null == _price_gold) {
					_price_gold = new LargeNum(price_gold);
				}
				return _price_gold;
			}
		}
		public uint price_diamond;
	}

	public class DOItemTime
	{
		public int id;
		public uint time_hour;
		public uint diamond_price = 1;
		public string icon = "tank_icon_01";
		public DOItemTime(int id, uint time_hour, uint diamond_price, string icon)
		{
			this.id = id;
			this.time_hour = time_hour;
			this.diamond_price = diamond_price;
			this.icon = icon; 
		}
		/// <summary>
		/// Hours of 24 or more are shown as whole days by integer division, so 36 gives "1 day"
		/// with the singular format and 48 gives 2 days; under 24, the hour format is used.
		/// </summary>
		public string name
		{
			get { 
				if (this.time_hour >= 24) {
					uint days = this.time_hour/24;
					if (days > 1) {
						return string.Format(GameStrings.Get("fmtTimeItemNameDays"), days); 
					}
					return string.Format(GameStrings.Get("fmtTimeItemNameDay"), days); 
				}
				return string.Format(GameStrings.Get("fmtTimeItemNameHour"), this.time_hour); 
			}
		}
	}

	[Serializable]
	public class DOLab : DOWithNameDesc
	{
		public int id;
		public int unlock_need;
		public string icon = "";
		public string model = "";
	}

	[Serializable]
	public class DOLabTask : DOWithNameDesc
	{
		public int id;
		public string key;
		public ulong amount;
		public int award;
		public int cash_point;
	}



	[Serializable]
	public class DOLvCheng : DOWithNameDesc
	{
		public int id;
		public int unlock_level;
		public string icon = "tank_icon_01";
		public string scene = "Hitball_Battle1";

		 /// <summary>
		 /// The model argument is stored in scene, and unlock_chapter is stored in unlock_level.
		 /// </summary>
		 public DOLvCheng(int id, int unlock_chapter, string icon, string model, string name, string desc)
        	{
		this.id = id;
		this.unlock_level = unlock_chapter;
		this.icon = icon;
		this.scene = model;
	}
}

	[Serializable]
	public class DOOfflineReward
	{
		public int id;
		public int min_time;
		public int max_time;
		public float revenue_multiple;

		public DOOfflineReward(int id, int min_time, int max_time, float revenue_multiple)
		{
			this.id = id;
			this.min_time = min_time;
			this.max_time = max_time;
			this.revenue_multiple = revenue_multiple;
		}
	}

	[Serializable]
	public class DOPaoDan : DOWithNameDesc
	{
		public int id;
		public uint unlock_need_diamond;
		public int unlock_need_chapter;
		public int unlock_need_tankLevel;
		public string icon = "tank_icon_01";
		public string model = "tank_model_01";

		public DOPaoDan(int id, uint unlock_ammo_diamond, int unlock_ammo_chapter, int unlock_ammo_tankLevel, string icon, string model)
		{
			this.id = id;
			this.unlock_need_diamond = unlock_ammo_diamond;
			this.unlock_need_chapter = unlock_ammo_chapter;
			this.unlock_need_tankLevel = unlock_ammo_tankLevel;
			this.icon = icon;
			this.model = model;
		}
	}

	[Serializable]
	public class DOPlayerLevel
	{
		public int user_level;
		public int level_up_exp;
		public int max_plane;
		public ulong reward_gold;
		public uint reward_diamond;
		public int reward_plane;
		public float reward_cash;
	}

	[Serializable]
	public class DORandomTank
	{
		public int unlock_tankNum;
		public int randomTank_level_1;
		public int randomTank_rate_1;
		public int randomTank_level_2;
		public int randomTank_rate_2;

		public DORandomTank(int unlock_tankNum, int randomTank_level_1, int randomTank_rate_1, int randomTank_level_2, int randomTank_rate_2)
		{
			this.unlock_tankNum = unlock_tankNum;
			this.randomTank_level_1 = randomTank_level_1;
			this.randomTank_rate_1 = randomTank_rate_1;
			this.randomTank_level_2 = randomTank_level_2;
			this.randomTank_rate_2 = randomTank_rate_2;
		}
	}

	[Serializable]
	public class DOShop : DOWithNameDesc
	{
		public int id;
		private LargeNum _gold;

		public string coins = "0";
		/// <summary>
		/// Builds the LargeNum from coins on first access and caches it, like PriceGold.
		/// </summary>
		public LargeNum golds {
			get {
				if (null == _gold) {
					_gold = new LargeNum(coins);
				}
				return _gold;
			}
		}
		public float rmb;
		public float dollar;
		public uint gems;
		public int remove_ad;
		public int war_machine;
	}

	[Serializable]
	public class DOSignIn
	{
		public int day;
		public uint reward;
		public uint freeMultiple_video;

		public DOSignIn(int day, uint reward, uint freeMultiple_video)
		{
			this.day = day;
			this.reward = reward;
			this.freeMultiple_video = freeMultiple_video;
		}
	}

	[Serializable]
	public class DOTank : DOWithNameDesc
	{
		public int id;
		public string buy_gold = "0";
		private LargeNum _buy_gold;
		public string sell_gold = "0";
		private LargeNum _sell_gold;
		public uint buy_diamond;
		public float fire_power;
		public ulong output_gold;
		public string icon = "tank_icon_01";
		public string model = "tank_model_01";
		public int freeTank_video = -1;
		public int unlock_buy_diamond_level;
		public int unlock_buy_gold_level = 1;
		public int freeDiamond_newTank;
		public float add_gold = 1f;
		public ulong output_gold_second = 1;
		public uint award_Vectory = 2;

		/// <summary>
		/// Lazily parses buy_gold once and caches it; SellGolds does the same for sell_gold.
		/// </summary>
		public LargeNum BuyGolds
		{ 
			get { 
				if (null == _buy_gold) {
					_buy_gold = new LargeNum(buy_gold);
				}
				return _buy_gold; 
			}
		}
		public LargeNum SellGolds
		{
			get { 
				if (null == _sell_gold) {
					_sell_gold = new LargeNum(sell_gold);
				}
				return _sell_gold; 
			}
		}
	}
	public class DOTankBuffPrice 
	{
		public int id;
		public float rate;
		/// <summary>
		/// Shows the rate as a whole percentage, truncated by the uint cast, so 0.25 gives 25.
		/// </summary>
		public string name { get { return string.Format(GameStrings.Get("fmtTankPriceItem"), (uint)(this.rate * 100)); } }
		public LargeNum price = new LargeNum(0ul);
		public string icon = "tank_icon_01";
		public DOTankBuffPrice(int id, float rate, LargeNum price, string icon)
		{
			this.id = id;
			this.rate = rate;
			// Stores a new LargeNum built from the argument instead of keeping the caller's
			// instance.
			this.price = new LargeNum(price);
			// Appends a suffix to every icon name, which the ShouYi buff constructor does not do.
			this.icon = icon + "@cn";
		}
	}

	public class DOTankBuffShouYi
	{
		public int id;
		public float rate;
		public string name 
		{ 
			// Same truncated percentage as the price buff, so a rate of 0.1 gives 10.
			get { return string.Format(GameStrings.Get("fmtTankShouYiItem"), (uint)(this.rate * 100)); } 
		}
		public LargeNum price = new LargeNum(0ul);
		public string icon = "tank_icon_01";
		public DOTankBuffShouYi(int id, float rate, LargeNum price, string icon)
		{
			this.id = id;
			this.rate = rate;
			this.price = new LargeNum(price);
			this.icon = icon;
		}
	}

	[Serializable]
	public class DOTankUpFree
	{
		public int minus_level;
		public int plus_level;
		/// <summary>
		/// Keyed in DataConfig by minus_level; defaults to 1 when the JSON omits it.
		/// </summary>
		public float gold_buy_levelUpRate = 1f;

		public DOTankUpFree(int minus_level, int plus_level, float gold_buy_levelUpRate)
		{
			this.minus_level = minus_level;
			this.plus_level = plus_level;
			this.gold_buy_levelUpRate = gold_buy_levelUpRate;
		}
	}
}
