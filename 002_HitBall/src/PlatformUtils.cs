using System;
using Wb;

/// <summary>
/// Platform utils.
/// </summary>
public class PlatformUtils
{
    /// <summary>
    /// 打开物理按钮开关
    /// </summary>
    public static void SetKeyEnable()
    {
        ToolManager.Instance.SetKeyEnable();
    }

    /// <summary>
    /// 获取渠道
    /// </summary>
    public static string GetChannel()
    {
        return CoreManager.Instance.GetChannel();
    }

    /// <summary>
    /// 获取产品ID
    /// </summary>
    public static string GetProjectId()
    {
        return CoreManager.Instance.GetPrjid();
    }

    /// <summary>
    /// 获取应用ID
    /// </summary>
    public static string GetAppId()
    {
        return CoreManager.Instance.GetAppid();
    }

    /// <summary>
    /// 获取IMEI
    /// </summary>
    public static string GetImei()
    {
        return CoreManager.Instance.GetImei();
    }

    /// <summary>
    /// Win9/MAC一机一号唯一标志
    /// </summary>
    public static string GetLsn()
    {
        return CoreManager.Instance.GetLsn();
    }

    /// <summary>
    /// 获取包名
    /// </summary>
    public static string GetPackageName()
    {
        return CoreManager.Instance.GetPackageName();
    }

    /// <summary>
    /// 转盘开关
    /// </summary>
    public static string GetLottery()
    {
        // Switch values come back as strings; callers must interpret them.
        return CoreManager.Instance.GetCustomSwitch("lottery");
    }

    /// <summary>
    /// New装修平台：获取现金红包开关
    /// </summary>
    public static string GetCash()
    {
        return CoreManager.Instance.GetCustomSwitch("cash");
    }

    /// <summary>
    /// 获取红包开关
    /// </summary>
    public static string GetRedPacketSwitch()
    {
        return CoreManager.Instance.GetRedPacketSwitch();
    }

    /// <summary>
    /// 是否支持退出弹框游戏
    /// </summary>
    public static bool IsSupportExit()
    {
        return PayManager.Instance.IsSupportExit();
    }

    /// <summary>
    /// 打开退出游戏弹框
    /// </summary>
    public static void OpenExitGame()
    {
        PayManager.Instance.OpenExitGame();
    }

    /// <summary>
    /// 应用退出
    /// </summary>
    public static void ApplicationExit()
    {
        ToolManager.Instance.ApplicationExit();
    }

    /// <summary>
    /// 震动手机
    /// </summary>
    public static void ShockPhone()
    {
        ToolManager.Instance.ShockPhone();
    }

    /// <summary>
    /// 隐私协议
    /// </summary>
    public static void OpenPrivacyPolicy()
    {
        CoreManager.Instance.OpenPrivacyPolicy();
    }

    /// <summary>
    /// 打开网页反馈
    /// </summary>
    public static void OpenFeedback()
    {
        CoreManager.Instance.OpenFeedback();
    }

    /// <summary>
    /// 用户协议
    /// </summary>
    public static void OpenUserAgreementByWeb()
    {
        CoreManager.Instance.OpenUserAgreementNoCompany();
    }

    /// <summary>
    /// 用户协议
    /// </summary>
    public static void OpenUserAgreement()
    {
        CoreManager.Instance.OpenUserAgreement();
    }

    /// <summary>
    /// 打开活动页面。
    /// </summary>
    public static void OpenActivityWeb(string url, string title)
    {
        CoreManager.Instance.OpenActivityWeb(url, title);
    }

    /// <summary>
    /// 微信登录
    /// </summary>
    public static void WechatLogin(Action<bool> callFun)
    {
        // The 1 selects the login channel used by both Wechat helpers.
        SocialManager.Instance.Login(1, callFun);
    }

    /// <summary>
    /// 微信获取用户信息
    /// </summary>
    public static void WechatGetUserInfo(Action<bool, string> callFun)
    {
        // The callback gets a success flag and the user info string.
        SocialManager.Instance.GetUserInfo(1, callFun);
    }
}
