/*
 * Holds the string names that identify ad placements: rewarded-video names first, then
 * interstitial, native and banner names. GameTJ uses each VIDEO_ value as a dictionary key to look
 * up the analytics event id it reports when that video is shown, played, completed or ends. The
 * video names therefore act both as placement names and as lookup keys.
 */
using UnityEngine;

namespace HitBall
{
    /// <summary>
    /// All members are string constants, so their values are inlined at compile time wherever they
    /// are read.
    /// </summary>
    public class AdNames
    {
        /// <summary>
        /// Every VIDEO_ value must stay distinct because GameTJ adds them all with Dictionary.Add
        /// in its static constructor, and a repeated key would throw there and leave GameTJ
        /// unusable.
        /// </summary>
        public const string VIDEO_SIGN_DOUBLE = "sign_mfzs";//每日签到双倍领取
        public const string VIDEO_CHOUJIANG_FREE = "rotary_mfzs";//转盘免费抽
        public const string VIDEO_AIRDROP_FREE = "buff_mfzs";//空投免费抽
        public const string VIDEO_LVCHENG_FREE_USE = "home_mfzs";//旅程免费获得道具
        public const string VIDEO_SPEED = "fast_mfzs";//进入闯关后开始战斗时加速播放
        public const string VIDEO_TANK_FREE_LEVEL_UP = "level_up_mfzs";//免费升级
        public const string VIDEO_FREE_GOLD = "goal_mfzs";//免费获取金币
        public const string VIDEO_FREE_TANK = "tank_mfzs";//免费获得坦克
        public const string VIDEO_FREE_DIAMOND = "gift_mfzs";//免费获得钻石
        public const string VIDEO_TANK_FREE_USE = "skin";
        public const string VIDEO_AMMO_FREE_USE = "box_mfzs";//宝物免费使用
        public const string VIDEO_FREE_SKILL = "dj_mfzs";//免费获得技能
        public const string VIDEO_BATTLE_FAIL = "level_fail_mfzs";//失败视频
        public const string VIDEO_OFFLINE_REWARD = "double_mfzs";//离线奖励双倍视频
        public const string VIDEO_BATTLE_SUCC = "level_win_mfzs";//通关双倍领取视频
        public const string VIDEO_NEED_MORE_GOLD = "add_fruit_mfzs";//转盘宝箱
        public const string VIDEO_FREE_ENERGY_BOTTLE = "mission_mfzs";//任务免费获得篮
        public const string VIDEO_TZ_START = "double_speed_mfzs";//二段擂台赛——开始数倍速视频
        public const string VIDEO_TZ_DOUBLE = "activity_mfzs";//活动双倍领取
        public const string VIDEO_ENDLESS_DOUBLE = "pass_mfzs"; // 无尽模式视频加速
        public const string VIDEO_ROBOT_FREE_USE = "item_mfzs"; // 机器人看视频免费使用
        /// <summary>
        /// A few video names, such as this one, lack the _mfzs ending; GameTJ matches the exact
        /// string, so the table there must use the same value.
        /// </summary>
        public const string VIDEO_CASH_UNLOCK_TANK = "qhb"; // 看视频解锁坦克-从获取红包处  
        public const string VIDEO_CASH_ENDLESS_NEW_SCORE = "award_video"; // 看视频获得强化点-无尽模式结束  
        public const string VIDEO_ENTER_ENDLESS = "extra_mfzs"; // 进入无尽模式
        public const string VIDEO_SUPER_LUCKY = "activity_video"; // 进入超凡酒吧
        public const string VIDEO_SUPER_LUCKY_DOUBLE = "rank_energy_mfzs"; // 超凡酒吧双倍
        public const string VIDEO_CASH_ENDLESS_EACH_NEW_SCORE = "level_continue"; // 无尽模式结算界面获取强化点  
        public const string VIDEO_DOUBLE_CASH_POINT_FROM_LEVEL = "double_goal_mfzs"; // 擂台赛达到1000分获得强化点  
        public const string VIDEO_DOUBLE_CASH_POINT_FROM_NORMAL_MODE = "js_new"; // 普通模式和二段擂台赛图鉴分享得强化点  

        public const string VIDEO_DOUBLE_CASH_POINT_FROM_LAB_TASK = "boat_mfzs"; // 实验室任务翻倍  
        public const string VIDEO_CASH_TASK = "add_vice_mfzs"; // 看视频获得强化点任务

        //================插屏===============
        public const string PLAQUE_LEVEL_FAIL = "level_fail";//关卡失败插屏广告
        /// <summary>
        /// The interstitial names here, like the native and banner ones below, have no entry in
        /// GameTJ's video table, so passing one to its VideoAD_ methods reports an empty event id.
        /// </summary>
        public const string PLAQUE_LEVEL_WIN = "level_win";//关卡胜利
        public const string PLAQUE_EXIT_GAME = "exit_game";//退出游戏插屏
        public const string PLAQUE_PAUSE_GAME = "pause";//暂停插屏
        public const string PLAQUE_TZ_SUCC = "game_win";//二段虫杯赛胜利插屏  
        public const string PLAQUE_TZ_FAIL = "game_fail";//二段虫杯赛失败插屏 

        public const string PLAQUE_ENDLESS_RESULT = "game_keep"; // 无尽模式结算插屏


        //================原生===============
        public const string YUANS_BATTLE_RESULT = "yuans"; // 胜利原生
        public const string YUANS_MSG = "load_msg"; // 游戏界面底部
        public const string YUANS_TX_MSG = "tx_msg"; // 提现界面

        //================Banner===============

        public const string BANNER_BANNER = "banner";// 外部banner
    }
}
