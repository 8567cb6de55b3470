/*
 * Defines the request that fetches withdrawal settings and the shape of the reply. The reply holds
 * login days, the description link, the withdrawal tiers and the withdrawal history. A reply is
 * accepted only when its sign matches an MD5 of the request identity, the reply timestamp and the
 * response key.
 */
using System;
using System.Text;
using UnityEngine;

namespace HitBall
{
    #region for server
    [Serializable]
    class TixianConfigRequest : HongbaoRequest
    {
        /// <summary>
        /// Sent as part of the sign as the literal "true" or "false".
        /// </summary>
        public bool isNewUser;

        public override string url => HongbaoSender.isTest ? "http://192.168.1.250:6107/redpackDraw/v1" : "https://server.example:6601/redpackDraw/v1";

        public string sign;

        public override void CalcSign()
        {
            // The literals are written out because bool.ToString would give "True" or "False",
            // which would change the hash.
            sign = Encoder.EncodeMD5(lsn + appid + pid + imei + (isNewUser ? "true" : "false") + md5Key);
        }
    }

    [Serializable]
    public class TixianConfigActivity
    {
        /// <summary>
        /// In the withdrawal window, type 1 marks a task tier that needs a tank unlock instead of
        /// enough balance.
        /// </summary>
        public int type;
        public float amount;
        /// <summary>
        /// A completed tier can no longer be chosen for withdrawal.
        /// </summary>
        public bool isComplete;

        public string desc;
    }

    [Serializable]
    class TixianConfigData
    {
        public string timestamp;
        public int loginDays;
        public string descriptionUrl;
        public TixianConfigActivity[] withdrawActivity;
        public TixianHistory[] withdrawHistory;
        public string sign;
    }

    [Serializable]
    class TixianConfigResponse : HongbaoResponse<TixianConfigRequest>
    {
        public TixianConfigData data;
        public override bool isSignValid(TixianConfigRequest req)
        {
            // If data is missing, this throws. The sender catches that and reports failure with
            // error 1.
            return data.sign == Encoder.EncodeMD5(req.lsn + req.appid + req.pid + req.imei + data.timestamp + resMd5Key);
        }
    }
    #endregion
}
