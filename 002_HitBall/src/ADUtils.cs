/*
 * Static wrappers that log and forward ad requests to ADManager.Instance. For video ads,
 * OpenAdVideo mutes sound before the ad opens, unmutes it in the completion callback, and then
 * passes the finished flag on to the caller. SoundMute either hands the mute state to a held
 * callback or sets the mute flag on every AudioSource in the scene.
 */
using System;
using UnityEngine;
using Wb;
using Wb.Extend;
/// <summary>
/// Ad utils.
/// </summary>
public class ADUtils
{
    /// <summary>
    /// A one-shot mute handler: when set, SoundMute calls it instead of touching AudioSources, then
    /// clears it.
    /// </summary>
    private static Callback<bool> callbackSoundMute = null;
    /// <summary>
    /// 设置声音静音
    /// </summary>
    /// <param name="isMute">If set to <c>true</c> mutes the sound.</param>
    public static void SoundMute(bool isMute)
    {
        Debug.Log("ADUtils: sound->mute "+isMute);
        // The held callback is used once and reset to null, so the next call falls back to muting
        // the AudioSources directly.
        if (callbackSoundMute!=null)
        {
            Debug.Log("ADUtils: set mute by callback");
            callbackSoundMute(isMute);
            callbackSoundMute = null;
        }else
        {
            // Only AudioSources in the scene at this moment are muted; sources created afterwards
            // keep their own mute state.
            AudioSource[] list = GameObject.FindObjectsOfType<AudioSource>();
            for (int i = 0; i < list.Length; ++i)
            {
                list[i].mute = isMute;
            }
            Debug.Log("ADUtils: sound->mute " + isMute + " count: " + list.Length);
        }
    }

    public static void OpenAd(string adName)
    {
        Debug.Log("ADUtils: OpenAd->adName is " + adName);
        ADManager.Instance.OpenAd(adName, null);
    }

    public static void OpenAdVideo(string adName, Action<bool> callFun)
    {
        Debug.Log("ADUtils: OpenAdVideo->adName is " + adName);
        SoundMute(true);
        // SoundMute(false) runs before callFun, so sound is already back on when the caller learns
        // whether the video finished.
        ADManager.Instance.OpenAd(adName, isFinished =>
        {
            SoundMute(false);
            if (callFun != null) callFun(isFinished);
        });
    }

    public static void CloseAd(string adName)
    {
        ADManager.Instance.CloseAd(adName);
    }

    public static bool IsAdReady(string adName)
    {
        return ADManager.Instance.IsAdReady(adName);
    }

    public static bool IsAdBeOpenInLevel(string adName, int level)
    {
        return ADManager.Instance.IsAdBeOpenInLevel(adName, level);
    }

    public static void NativeADAdapter(string adName, int width, int height, int x, int y, int WINSIZE_Width, int WINSIZE_Height)
    {
        Debug.Log("ADUtils: NativeADAdapter->adName is " + adName);
        ADManager.Instance.OpenAd(adName, width, height, x, y, WINSIZE_Width, WINSIZE_Height);
    }

    public static void OpenAdYuanSheng(string adName, int width, int height, int x, int y)
    {
        Debug.Log("ADUtils: OpenAdYuanSheng->adName is " + adName);
        ADManager.Instance.OpenAd(adName, width, height, x, y);
    }  
}
