/*
 * Keeps the client-side state of the cash red-packet and withdrawal feature and exchanges it with
 * the red-packet server through HongbaoSender. Each request method first checks
 * GameCtrl.hasDetectDateTime and then builds a request object. It stores the caller's callback in
 * a static slot and lets a static success or failure handler update the shared tixianConfigs,
 * tixianRecords, descUrl and PlayerCashPoint. The withdrawal config should be loaded before
 * withdrawing, because SendTixianToServer takes one of its TixianConfigActivity entries and the
 * special-packet lookups read the same list. Each kind of request holds one pending callback, so a
 * second call made before the first reply replaces it.
 */
using System;
using System.Collections.Generic;

namespace HitBall
{
	/// <summary>
	/// Marked serializable; SendTixianToServer copies openid and accesstoken from it into the
	/// withdrawal request.
	/// </summary>
	[Serializable]
	public class WechatUserInfo
	{
		public string openid;

		public string accesstoken;

		public string nickname;

		public string headimgUrl;

		public int sex;
	}

	#region 提现和现金红包
	/// <summary>
	/// 红包服务器数据通信
	/// </summary>
	public class HongbaoData{

		/// <summary>
		/// 解锁新坦克送新手红包
		/// </summary>
		public const int UnlockTankId = 5;

		/// <summary>
		/// 用于跟踪服务器端的统计New字段
		/// </summary>
		public static bool isNewUserForEvent_GetCashSwitch = false;
		/// <summary>
		/// 用于跟踪服务器端的统计New字段
		/// </summary>
		public static bool isNewUserForEvent_OpenTixianUI = false;
		/// <summary>
		/// 用于跟踪服务器端的统计New字段
		/// </summary>
		public static bool isNewUserForEvent_GetTixianSwitch = false;
		/// <summary>
		/// 更多活动详情的链接
		/// </summary>
		public static string descUrl = "";
		/// <summary>
		/// 针对具体用户的提现配置
		/// </summary>
		public static List<TixianConfigActivity> tixianConfigs = new List<TixianConfigActivity>();
		/// <summary>
		/// 红包提现记录
		/// </summary>
		public static List<TixianHistory> tixianRecords = new List<TixianHistory>();

		/// <summary>
		/// Config passed to the last SendTixianToServer call; the success handler marks it complete
		/// and reads its type and amount, since the response alone does not carry them.
		/// </summary>
		private static TixianConfigActivity tixianConf;
		/// <summary>
		/// Set only when the amount reply is handled, so a failed or unanswered send leaves it
		/// false and a later call tries again.
		/// </summary>
		private static bool haveSendAmount = false;
		/// <summary>
		/// Pending callbacks, one per request kind; the handlers run the stored callback and then
		/// set the slot to null.
		/// </summary>
		private static Callback callbackDone_SendEvent = null;
		private static Callback<bool> callbackDone_SendTixianConfig = null;
		private static Callback<bool, string> callbackDone_SendTixian = null;

		/// <summary>
		/// Returns the amount of the first config in list order whose type is 3 or more, or 0 when
		/// there is none; completed configs count too.
		/// </summary>
		public static float GetSpecialHongbaoConf(){
			foreach(var conf in tixianConfigs){
				if(conf.type >= 3){
					return conf.amount;
				}
			}
			return 0;
		}

		/// <summary>
		/// Same lookup as GetSpecialHongbaoConf but skips completed configs, so after one special
		/// withdrawal succeeds the next special config's amount is returned.
		/// </summary>
		public static float GetSpecialHongbaoConfNotComplete(){
			foreach(var conf in tixianConfigs){
				if(conf.type >= 3 && !conf.isComplete){
					return conf.amount;
				}
			}
			return 0;
		}

		#region 最大可领红包金额
		/// <summary>
		/// 发送当前现金和今日看广告次数给服务器
		/// </summary>
		public static void SendAmountToServer(){
			// Sends once per run: after a reply has been handled, later calls do nothing.
			if(haveSendAmount){
				return;
			}
			// Without a detected date-time the request is skipped silently, with no tip shown.
			if(!GameCtrl.hasDetectDateTime){
				return;
			}
			var req = new AmountRequest{
				redBalance = PlayerCashPoint.CashFen(PlayerCashPoint.inst.cashTotal),
				videoNums = PlayerCashPoint.inst.videoNums,
			};
			// No failure handler is passed, so a failed send only leaves haveSendAmount false.
			HongbaoSender.SendToServer<AmountRequest, AmountResponse>(req, sendAmountResponsed, null, 1000);
		}

		static void sendAmountResponsed(AmountResponse response){
			PlayerCashPoint.inst.maxBalance = response.maxBalance;
			// When the server's balance is lower than the local total, both compared as
			// PlayerCashPoint.CashFen values, PlayerCashPoint.CheckCashAmount is called; an equal
			// or higher server value changes nothing here.
			if(response.redBalance < PlayerCashPoint.CashFen(PlayerCashPoint.inst.cashTotal)){
				PlayerCashPoint.inst.CheckCashAmount();
			}
			haveSendAmount = true;
		}
		#endregion

		#region 发送事件记录
		/// <summary>
		/// 红包服务器达到游戏目标事件记录
		/// </summary>
		/// <param name="callbackDone"></param>
		public static void SendReachGoalEventRequest(Callback callbackDone = null){
			SendEventRequest("reachGoal", "", callbackDone);
		}

		/// <summary>
		/// 发送微信登录事件
		/// </summary>
		/// <param name="isSucc"></param>
		/// <param name="callbackDone"></param>
		public static void SendWxLoginEventRequest(bool isSucc, Callback callbackDone = null){
			SendEventRequest("wxLogin", isSucc ? "success" : "fail", callbackDone);
		}

		/// <summary>
		/// 发送主页位置红包开关状态
		/// </summary>
		public static void SendGetCashSwitchEventRequest(){
			if(!isNewUserForEvent_GetCashSwitch){
				return;
			}
			// The completion callback clears the new-user flag, so the value is reported at most
			// once while the flag is set, unless the send fails, because the failure handler drops
			// the callback.
			SendEventRequest("cashUseValue", PlayerCashPoint.isEnabled ? "1" : "0", ()=> isNewUserForEvent_GetCashSwitch = false);
		}

		/// <summary>
		/// 获取提现配置信息成功标志，以提现配置数量为值发送
		/// </summary>
		/// <param name="val"></param>
		/// <param name="callbackDone"></param>
		public static void SendGetTixianSwitchEventRequest(string val, Callback callbackDone = null){
			if(!isNewUserForEvent_GetTixianSwitch){
				return;
			}
			SendEventRequest("withdrawRetValue", val, ()=>{
				isNewUserForEvent_GetTixianSwitch = false;
				callbackDone?.Invoke();
			});
		}

		/// <summary>
		/// 发送提现界面打开事件
		/// </summary>
		/// <param name="callbackDone"></param>
		public static void SendOpenTixianUIEventRequest(Callback callbackDone = null){
			if(!isNewUserForEvent_OpenTixianUI){
				return;
			}
			// Reports 1 when any withdrawal config is loaded and 0 otherwise, so it reflects
			// whatever the last config request stored.
			string val = tixianConfigs.Count > 0 ? "1" : "0";
			SendEventRequest("withdrawUseValue", val, ()=>{
				isNewUserForEvent_OpenTixianUI = false;
				callbackDone?.Invoke();
			});
		}

		static void SendEventRequest(string eventId, string eventValue, Callback callbackDone = null){
			// The callback still runs when there is no network, so the new-user wrappers clear
			// their flags even though nothing was sent.
			if(!GameCtrl.hasDetectDateTime){
				callbackDone?.Invoke();
				new TipFloatWin("请检查网络");
				return;
			}
			var req = new EventRequest();
			req.eventId = eventId;
			req.eventValue = eventValue;
			// A second event sent before this reply arrives replaces the stored callback, and the
			// first reply then runs the second callback.
			callbackDone_SendEvent = callbackDone;
			HongbaoSender.SendToServer<EventRequest, EventResponse>(req, sendEventResponsed, sendEventResponsedFail, 2000);
		}


		static void sendEventResponsed(EventResponse response){
			callbackDone_SendEvent?.Invoke();
			callbackDone_SendEvent = null;
		}

		/// <summary>
		/// The callback is dropped without running, so a wrapper's new-user flag stays set and that
		/// event can be sent again later.
		/// </summary>
		static void sendEventResponsedFail(EventResponse response){
			UnityEngine.Debug.Log("发送事件请求数据失败");
			callbackDone_SendEvent = null;
		}

		#endregion

		#region 获取提现配置
		public static void SendTixianConfigRequest(Callback<bool> callbackDone = null){
			if(!GameCtrl.hasDetectDateTime){
				callbackDone?.Invoke(false);
				new TipFloatWin("请检查网络");
				return;
			}
			var req = new TixianConfigRequest();
			// The flag is cleared by the first successful reply, so only requests before it are
			// marked new.
			req.isNewUser = PlayerData.me.isNewPlayerForHongbao;
			callbackDone_SendTixianConfig = callbackDone;
			HongbaoSender.SendToServer<TixianConfigRequest, TixianConfigResponse>(req, sendTixianConfigResponsed, sendTixianConfigResponsedFail, 3000);
		}

		static void sendTixianConfigResponsed(TixianConfigResponse response){
			PlayerData.me.isNewPlayerForHongbao = false;

			// Lists are replaced rather than merged, so entries from an earlier reply or from the
			// local fallback do not survive.
			tixianRecords.Clear();
			tixianRecords.AddRange(response.data.withdrawHistory);
			tixianConfigs.Clear();
			tixianConfigs.AddRange(response.data.withdrawActivity);
			descUrl = response.data.descriptionUrl;
			// An empty config list from the server is handled like a failed request and filled
			// from PlayerCashPoint.CASHES.
			if(tixianConfigs.Count < 1){
				sendTixianConfigLocal();
				// The local fallback clears the records; the history that just came is kept.
				tixianRecords.AddRange(response.data.withdrawHistory);
			}else{
				// Any server config at or above the first CASHES entry is promoted to type 3. That
				// makes it visible to the special-packet lookups, and its withdrawal success calls
				// DoTixian.
				foreach(var conf in tixianConfigs){
					if(conf.amount >= PlayerCashPoint.CASHES[0]){
						conf.type = 3;
					}
				}
			}
			// The caller gets true even when the local fallback filled the configs.
			callbackDone_SendTixianConfig?.Invoke(true);
			callbackDone_SendTixianConfig = null;

			// Sent after the caller's callback; success sends 1 or 0, while the failure path sends
			// 2.
			SendGetTixianSwitchEventRequest(tixianConfigs.Count > 0 ? "1" : "0");
		}

		static void sendTixianConfigResponsedFail(TixianConfigResponse response){
			UnityEngine.Debug.Log("请求提现配置数据失败");
			// The local configs replace whatever was loaded before, so a withdrawal screen still
			// has entries after a failed request.
			sendTixianConfigLocal();
			callbackDone_SendTixianConfig?.Invoke(false);
			callbackDone_SendTixianConfig = null;
			
            SendGetTixianSwitchEventRequest("2");
		}

		/// <summary>
		/// 使用本地提现配置（当获取服务器提现配置失败时）
		/// </summary>
		/// <param name="callbackDone"></param>
		static void sendTixianConfigLocal(Callback<bool> callbackDone = null){
			tixianRecords.Clear();
			tixianConfigs.Clear();
			// Builds one uncompleted type-3 config per CASHES entry, in the same order, so
			// GetSpecialHongbaoConf returns CASHES[0] while this fallback is active.
			for(int i = 0; i < PlayerCashPoint.CASHES.Length; i++){
				var conf = new TixianConfigActivity();
				conf.type = 3;
				conf.amount = PlayerCashPoint.CASHES[i];
				conf.desc = "";
				conf.isComplete = false;
				tixianConfigs.Add(conf);
			}
			descUrl = $"http://withdraw.example/tx/txsm.html?appid={PlatformUtils.GetAppId()}";

			// Only runs when a callback is passed; both callers in this class pass none.
			callbackDone?.Invoke(true);
		}
		#endregion

		#region 提现请求

		public static void SendTixianToServer(WechatUserInfo user, TixianConfigActivity conf, Callback<bool, string> callbackDone = null){
			// A missing WeChat login and a missing network are both reported through the callback
			// with a localized message; conf must not be null, because its fields are read below.
			if(user == null){
				callbackDone?.Invoke(false, GameStrings.Get("errNeedWechatLogin"));
				return;
			}
			if(!GameCtrl.hasDetectDateTime){
				callbackDone?.Invoke(false, GameStrings.Get("errNetworkInvalid"));
				return;
			}
			var req = new TixianRequest();
			// The amount is sent in the float's default string form, e.g. 30 becomes "30" and 0.3
			// becomes "0.3".
			req.amount = "" + conf.amount;
			req.type = conf.type;
			req.openid = user.openid;
			req.accessToken = user.accesstoken;
			tixianConf = conf;
			callbackDone_SendTixian = callbackDone;
			HongbaoSender.SendToServer<TixianRequest, TixianResponse>(req, sendTixianToServerResponsed, sendTixianToServerResponsedFail, 3000);
		}

		static void sendTixianToServerResponsed(TixianResponse response){
			// Marked complete first, so GetSpecialHongbaoConfNotComplete moves on to the next
			// special config.
			tixianConf.isComplete = true;
			tixianRecords.Clear();
			tixianRecords.AddRange(response.withdrawHistory);

			// Only special configs, type 3 or more, pass their amount to PlayerCashPoint.DoTixian;
			// other types only record completion.
			if(tixianConf.type >= 3){
				PlayerCashPoint.inst.DoTixian(tixianConf.amount);
			}
			callbackDone_SendTixian?.Invoke(true, response.msg);
			callbackDone_SendTixian = null;
		}

		static void sendTixianToServerResponsedFail(TixianResponse response){
			// On failure the config stays incomplete and the records are kept; the server's
			// message goes to the caller.
			callbackDone_SendTixian?.Invoke(false, response.msg);
			callbackDone_SendTixian = null;
		}
		
		#endregion

	}
	#endregion
}
