/*
 * Sends analytics events through TJUtils. Video ad names from AdNames are translated to event ids
 * through a table built once in the static constructor, and those ids are sent as the label of
 * fixed onVideo events. Level, tank-unlock and payment events build their names from numbers.
 * Payment events share one stored order id, so Pay_Start has to come before Pay_Fail or Pay_Succ
 * for them to carry the right id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace HitBall
{
    public class GameTJ
    {
        private static Dictionary<string, string> videoAdEvents;

        static GameTJ()
        {
            videoAdEvents = new Dictionary<string, string>();

            initVideoAdEvents();
        }


        /// <summary>
        /// Add throws on a repeated key, so AdNames values must stay distinct; Clear lets the table
        /// be rebuilt without hitting that exception.
        /// </summary>
        private static void initVideoAdEvents()
        {
            GameTJ.videoAdEvents.Clear();

            videoAdEvents.Add(AdNames.VIDEO_SIGN_DOUBLE, "xxtk_AD_sign");
            videoAdEvents.Add(AdNames.VIDEO_CHOUJIANG_FREE, "xxtk_AD_rotary");
            videoAdEvents.Add(AdNames.VIDEO_AIRDROP_FREE, "xxtk_AD_buff");
            videoAdEvents.Add(AdNames.VIDEO_LVCHENG_FREE_USE, "xxtk_AD_home");
            videoAdEvents.Add(AdNames.VIDEO_SPEED, "xxtk_AD_fast");
            videoAdEvents.Add(AdNames.VIDEO_TANK_FREE_LEVEL_UP, "xxtk_AD_level_up");
            videoAdEvents.Add(AdNames.VIDEO_FREE_GOLD, "xxtk_AD_goal");
            videoAdEvents.Add(AdNames.VIDEO_FREE_TANK, "xxtk_AD_tank");
            videoAdEvents.Add(AdNames.VIDEO_FREE_DIAMOND, "xxtk_AD_gift");
            videoAdEvents.Add(AdNames.VIDEO_TANK_FREE_USE, "xxtk_AD_skin");
            videoAdEvents.Add(AdNames.VIDEO_AMMO_FREE_USE, "xxtk_AD_box");
            videoAdEvents.Add(AdNames.VIDEO_FREE_SKILL, "xxtk_AD_dj");
            videoAdEvents.Add(AdNames.VIDEO_BATTLE_FAIL, "xxtk_AD_revive");
            videoAdEvents.Add(AdNames.VIDEO_OFFLINE_REWARD, "xxtk_AD_double");
            videoAdEvents.Add(AdNames.VIDEO_BATTLE_SUCC, "xxtk_AD_level_win");
            videoAdEvents.Add(AdNames.VIDEO_NEED_MORE_GOLD, "xxtk_AD_add_fruit");
            videoAdEvents.Add(AdNames.VIDEO_FREE_ENERGY_BOTTLE, "xxtk_AD_mission");
            videoAdEvents.Add(AdNames.VIDEO_TZ_START, "xxtk_AD_double_speed");
            videoAdEvents.Add(AdNames.VIDEO_TZ_DOUBLE, "xxtk_AD_activity");
            videoAdEvents.Add(AdNames.VIDEO_ENDLESS_DOUBLE, "xxtk_AD_pass");
            videoAdEvents.Add(AdNames.VIDEO_ROBOT_FREE_USE, "xxtk_AD_item");
            videoAdEvents.Add(AdNames.VIDEO_CASH_UNLOCK_TANK, "xxtk_AD_qhb");
            videoAdEvents.Add(AdNames.VIDEO_CASH_ENDLESS_NEW_SCORE, "xxtk_AD_award");
            videoAdEvents.Add(AdNames.VIDEO_ENTER_ENDLESS, "xxtk_AD_extra");
            // This entry shares its event id with VIDEO_TZ_DOUBLE above, so reports cannot tell
            // the two apart.
            videoAdEvents.Add(AdNames.VIDEO_SUPER_LUCKY, "xxtk_AD_activity");
            videoAdEvents.Add(AdNames.VIDEO_SUPER_LUCKY_DOUBLE, "xxtk_AD_rank_energy");
            videoAdEvents.Add(AdNames.VIDEO_CASH_ENDLESS_EACH_NEW_SCORE, "xxtk_AD_level_continue");
            videoAdEvents.Add(AdNames.VIDEO_DOUBLE_CASH_POINT_FROM_LEVEL, "xxtk_AD_double_goal");
            videoAdEvents.Add(AdNames.VIDEO_DOUBLE_CASH_POINT_FROM_NORMAL_MODE, "xxtk_AD_js_new");
            videoAdEvents.Add(AdNames.VIDEO_DOUBLE_CASH_POINT_FROM_LAB_TASK, "xxtk_AD_boat");
            videoAdEvents.Add(AdNames.VIDEO_CASH_TASK, "xxtk_AD_add_vice");
        }

        /// <summary>
        /// TryGetValue sets result to null on a miss, which is why the empty string is returned
        /// explicitly. Unknown names, including interstitial and native ones, give an empty label,
        /// and a null name makes TryGetValue throw ArgumentNullException.
        /// </summary>
        private static string videoAdEventId(string adName)
        {
            string result = "";
            if (videoAdEvents.TryGetValue(adName, out result))
            {
                return result;
            }

            return "";
        }


        public static void VideoAD_Show(string adName)
        {
            TJUtils.TJCustomEvent("onVideoShow", videoAdEventId(adName));
        }

        public static void VideoAD_Play(string adName)
        {
            TJUtils.TJCustomEvent("onVideoPlay", videoAdEventId(adName));
        }

        /// <summary>
        /// A completed video sends both events and a failed one sends only onVideoFinish, so
        /// onVideoFinish counts every ending and onVideoCompleted counts only successes.
        /// </summary>
        public static void VideoAD_Success(string adName)
        {
            TJUtils.TJCustomEvent("onVideoCompleted", videoAdEventId(adName));
            TJUtils.TJCustomEvent("onVideoFinish", videoAdEventId(adName));
        }

        public static void VideoAD_Fail(string adName)
        {
            TJUtils.TJCustomEvent("onVideoFinish", videoAdEventId(adName));
        }

        public static void CustomEvent(string eventId, string label = null)
        {
            TJUtils.TJCustomEvent(eventId, label);
        }

        /// <summary>
        /// A null map sends nothing, unlike the label overload, which passes a null label on.
        /// </summary>
        public static void CustomEvent(string eventId, Dictionary<string, string> map)
        {
            if (map == null)
            {
                return;
            }

            TJUtils.TJCustomEvent(eventId, map);
        }

        // 解锁坦克  
        private static string unlockTankName(int id)
        {
            // Example: id 7 gives unlocktank_7, which is sent with a null label.
            return "unlocktank_" + id.ToString() + "";
        }

        public static void UnlockTank(int id)
        {
            GameTJ.CustomEvent(unlockTankName(id));
        }


        //章节
        private static int chapterId = 0;

        private static string chapterName
        {
            get { return chapterId.ToString(); }
        }

        public static void Chapter_Enter(int id)
        {
            chapterId = id;
        }

        /// <summary>
        /// The event id is this parameter, which hides the static chapterId stored by
        /// Chapter_Enter. The map carries the result and the two counts as strings.
        /// </summary>
        public static void Chapter_Finish(int chapterId, bool isSucc, int prop_num, int relive_num)
        {
            Dictionary<string, string> m = new Dictionary<string, string>();

            m.Add("level_finish", isSucc ? "success" : "fail");
            m.Add("prop_num", prop_num.ToString());
            m.Add("relive_num", relive_num.ToString());

            GameTJ.CustomEvent(chapterId.ToString(), m);
        }

        //关卡
        private static string levelName(int id, int subLevelId)
        {
            // Example: id 3 and subLevelId 2 give xxtk3_2; enter, fail and success all use the
            // same name, so the calls pair up.
            return "xxtk" + id + "_" + subLevelId + "";
        }

        public static void Level_Enter(int id, int subLevelId)
        {
            TJUtils.StartLevel(levelName(id, subLevelId));
        }

        public static void Level_Fail(int id, int subLevelId)
        {
            TJUtils.FailLevel(levelName(id, subLevelId), null);    
        }

        public static void Level_Succ(int id, int subLevelId)
        {
            TJUtils.FinishLevel(levelName(id, subLevelId), null);
        }


        //支付

        private static int payOrderId = 0;

        /// <summary>
        /// Example: Pay_Start(5) sends TapThePack5, then Pay_Succ sends TapThePack5_1 or Pay_Fail
        /// sends TapThePack5_0. Before any Pay_Start the id is 0.
        /// </summary>
        public static void Pay_Start(int id)
        {
            payOrderId = id;
            CustomEvent("TapThePack" + payOrderId + "");
        }

        public static void Pay_Fail()
        {
            CustomEvent("TapThePack" + payOrderId + "_0");
        }

        public static void Pay_Succ()
        {
            CustomEvent("TapThePack" + payOrderId + "_1");
        }
    }
}
