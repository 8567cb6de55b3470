/*
 * Coroutine that checks the running Android app's signing certificates against a list stored
 * encrypted in StreamingAssets, then calls one of two callbacks. Non-Android platforms pass at
 * once. On Android it loads the native key and reads the file through UnityWebRequest, because
 * streaming assets sit inside the APK there. It then decrypts the file and gathers each
 * signature's hashCode. The check passes if any of those hashes appears in the decrypted text.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

namespace WbAESLibrary
{
/// <summary>
/// 签名检测
/// </summary>
public class Signature
{
    public static IEnumerator CheckSignature(UnityAction successCall, UnityAction failCall)
    {
        // 非安卓不检测
        if (Application.platform != RuntimePlatform.Android)
        {
            successCall();
            yield break;
        }

        AesTool.Init();
        string url = Application.streamingAssetsPath + "/" + "st" + ".txt";

        UnityWebRequest uwr = UnityWebRequest.Get(url);
        yield return uwr.SendWebRequest();
        string normalSignatureStr = uwr.downloadHandler.text;
        Debug.Log("normalSignatureStr : " + normalSignatureStr);

        normalSignatureStr = AesTool.Decrypt(normalSignatureStr);
        Debug.Log("normalSignatureStr Decrypt : " + normalSignatureStr);

        string androidSignature = GetAndroidSignature();
        Debug.Log("CheckSignature : " + androidSignature);

        // If no signatures were returned, the check counts as success.
        if (androidSignature.Length <= 0)
        {
            successCall();
            yield break;
        }

        // The trailing comma leaves an empty last element, for example "12,-34," splits to "12",
        // "-34", "". That element is skipped below.
        string[] strArr = androidSignature.Split(',');
        for (int i = 0; i < strArr.Length; i++)
        {
            if (strArr[i].Length <= 0)
            {
                continue;
            }
            // This is a substring test on the decrypted text. If Decrypt failed, the text is ""
            // and nothing matches, so failCall runs.
            if (normalSignatureStr.Contains(strArr[i]))
            {
                successCall();
                yield break;
            }
        }
        failCall();
    }

    public static string GetAndroidSignature()
    {
        string s = "";
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = jo.Call<AndroidJavaObject>("getPackageManager");
        string packageName = jo.Call<string>("getPackageName");
        // 64 is Android's PackageManager.GET_SIGNATURES flag, which fills packageInfo.signatures.
        int GET_SIGNATURES = 64;
        AndroidJavaObject packageInfo = pm.Call<AndroidJavaObject>("getPackageInfo", packageName, GET_SIGNATURES);
        AndroidJavaObject[] signatures = packageInfo.Get<AndroidJavaObject[]>("signatures");
        foreach (AndroidJavaObject signature in signatures)
        {
            // Java's hashCode is a signed int, so a value may print with a leading minus.
            int hashCode = signature.Call<int>("hashCode");
            Debug.Log("GetAndroidSignature : " + hashCode);
            s = s + hashCode.ToString() + ",";
        }
        return s;
    }
}
}
