/*
 * Defines the event-report request sent to the server and its response type. It also holds the
 * event names and event values that callers put in eventId and eventValue. The sign is computed
 * from the identity fields, the event pair and a key, and is serialized with the request.
 */
using System;
using System.Text;
using UnityEngine;

namespace HitBall
{
    #region for server
    [Serializable]
    public class EventRequest : HongbaoRequest
    {
        /// <summary>
        /// Event names the client reports. Each one is sent as eventId.
        /// </summary>
        public const string EVT_REACH_GOAL = "reachGoal";
        public const string EVT_WX_LOGIN = "wxLogin";
        public const string EVT_GET_CASH_SWITCH = "cashUseValue";
        public const string EVT_OPEN_TIXIAN_UI = "withdrawUseValue";
        public const string EVT_GET_TIXIAN_SWITCH = "withdrawRetValue";

        /// <summary>
        /// Result values sent as eventValue alongside the event names above.
        /// </summary>
        public const string EVT_VALUE_SUCCESS = "success";
        public const string EVT_VALUE_FAIL = "fail";
        public const string EVT_VALUE_OPEN = "1";
        public const string EVT_VALUE_CLOSE = "0";
        public const string EVT_VALUE_TIMEOUT_ERROR = "2";

        /// <summary>
        /// Picks the test endpoint only when HongbaoSender.isTest holds. HongbaoSender.Url can
        /// still redirect the host.
        /// </summary>
        public override string url => HongbaoSender.isTest ? "http://192.168.1.250:6107/eventpostpoint/v1" : "https://server.example:6601/eventpostpoint/v1";

        public string eventId = "";
        public string eventValue = "";
        public string sign = "";

        public override void CalcSign()
        {
            // The fields are joined in a fixed order with no separators before hashing, so the
            // server must join them in the same order.
            sign = Encoder.EncodeMD5(lsn + appid + pid + imei + eventId + eventValue + md5Key);
        }
    }

    [Serializable]
    class EventResponse : HongbaoResponse<EventRequest>
    {
        public override bool isSignValid(EventRequest req)
        {
            return true;
        }
    }
    #endregion
}
