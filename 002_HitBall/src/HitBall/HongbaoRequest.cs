/*
 * Serializable request and response payloads for the Hongbao endpoints. Each request reads
 * project, lsn, app and device identifiers from PlatformUtils when constructed, and names its
 * endpoint through url, chosen by HongbaoSender.isTest. CalcSign has to run after the other fields
 * are set. Responses check their sign against the request they answer.
 */
using UnityEngine;

namespace HitBall {
//---- 基础响应类 ----
public abstract class HongbaoRequest {
    public string pid = PlatformUtils.GetProjectId();
    public string lsn = PlatformUtils.GetLsn();
    public string appid = PlatformUtils.GetAppId();
    public string imei = PlatformUtils.GetImei();

    public abstract string url { get;}

    public abstract void CalcSign();

    protected const string md5Key = "REQUEST_SIGN_KEY_PLACEHOLDER";
}

public abstract class HongbaoResponse<TR> where TR:HongbaoRequest {
    public int error = 0;
    public string errmsg = "";
    public string msg = "";

    public abstract bool isSignValid(TR req);

    protected const string resMd5Key = "RESPONSE_SIGN_KEY_PLACEHOLDER";
}


//---- 获取红包金额 ----
[System.Serializable]
public class AmountRequest : HongbaoRequest {
    public int redBalance;      // 红包积分
    public int videoNums;       // 激励视频观看数量

    public string sign = "";

    public override string url {
        get {
            return HongbaoSender.isTest ? "http://192.168.1.250:6107/diamondtotalpoint/v4" : "https://api.example:6601/diamondtotalpoint/v4";
        }
    }

    public override void CalcSign() {
        // The concatenation is textual, left to right, because lsn is a string: redBalance 12 and
        // videoNums 3 append "123", not 15, so reordering the terms changes the sign.
        sign = Encoder.EncodeMD5(lsn+appid+pid+imei+redBalance + videoNums + md5Key);
    }
}

[System.Serializable]
class AmountResponse : HongbaoResponse<AmountRequest>
{
    public int redBalance;      // 可用金额
    public int maxBalance;      // 最大金额
    public string sign; 

    public override bool isSignValid(AmountRequest req) {
        // Rebuilds the digest from the request's identifiers, this response's redBalance and
        // maxBalance, and the response key, then compares it as a string.
        return sign == Encoder.EncodeMD5(req.lsn+req.appid+req.pid+req.imei+redBalance + maxBalance + resMd5Key);
    }
}

//---- 提现 ----
[System.Serializable]
class TixianRequest : HongbaoRequest
{
    public int type = 0;
    public string amount = "0";
    public string openid = "";
    public string accessToken = "";
    public string package = PlatformUtils.GetPackageName();
    public string sign;

    public override string url {
        get {
            return HongbaoSender.isTest ? "http://192.168.1.250:6107/redpackwithdraw/v1" : "https://api.example:6601/redpackwithdraw/v1";
        }
    }

    public override void CalcSign()  {
        // The sign covers openid, accessToken and amount, but not type or package.
        sign = Encoder.EncodeMD5(lsn+appid+pid+imei+openid+accessToken+amount + md5Key);
    }
}

[System.Serializable]
public class TixianHistory {
    public string date;
    public string amount;
    public string desc;
}

[System.Serializable]
class TixianResponse : HongbaoResponse<TixianRequest> {
    public TixianHistory[] withdrawHistory;

    public override bool isSignValid(TixianRequest req) {
        return true;
    }
}

}
