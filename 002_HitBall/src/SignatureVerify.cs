/*
 * On Android, checks whether the hashCode of the app's first signing certificate is in a fixed set
 * of accepted values, and records the hash in myHash. Other platforms always pass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SignatureVerify
{
    private const int HASH_SIGN = -49852205;//理想值

    private const int HASH_DEBUG = 1765204456;//调试签名值

    /// <summary>
    /// 各渠道签名信息
    /// </summary>
    //渠道分包签名值
    private static HashSet<int> hashesOfChannel = new HashSet<int>
    {
        HASH_SIGN,
        HASH_DEBUG,
        996630350,
		-75624054
    };

    /// <summary>
    /// Stays 0 until an Android check reads a signature, then holds the last hash read.
    /// </summary>
    internal static int myHash = 0;
    /// <summary>
    /// 签名验证工具
    /// </summary>
    /// <returns>true 正版 false 盗版</returns>
    public static bool IsCorrect()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Gets the current activity through the Unity player class to reach the Android
            // PackageManager via JNI.
            var context = new AndroidJavaClass("com.unity3d.player.UnityPlayer").
                                 GetStatic<AndroidJavaObject>("currentActivity");
            var packageMgr = context.Call<AndroidJavaObject>("getPackageManager");
            var pkgName = context.Call<string>("getPackageName");
            var pkgInfo = packageMgr.Call<AndroidJavaObject>("getPackageInfo",
                                     pkgName, 0x40); //值:PackageManager.GET_SIGNATURES

            var signs = pkgInfo.Get<AndroidJavaObject[]>("signatures");
            if (signs != null && signs.Length > 0)
            {
                // Only the first signature is checked.
                var hash = signs[0].Call<int>("hashCode"); //md5计算消耗性能
                myHash = hash;

                Debug.Log("获得签名 " + hash);

                if (hashesOfChannel.Contains(hash))
                {
                    return true; //正版
                }
            }
            else
            {
                Debug.Log("没有获得签名");
            }

            // A missing signature list and an unlisted hash both end here.
            return false; //盗版
        }
        return true; //正版
    }
}
