/*
 * Static wrappers that log each analytics call and forward it to TjManager.Instance. TJCustomEvent
 * picks the overload from whether a label or a map is given, and the level calls normalize a null
 * score to an empty string before sending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Wb;

/// <summary>
/// Tj utils.
/// </summary>
public class TJUtils
{
    #region
    /// <summary>
    /// 统计自定义事件
    /// </summary>
    /// <param name="eventId"></param>
    /// <param name="label"></param>
    public static void TJCustomEvent(string eventId, string label = null)
    {
        // An empty label counts as no label, so "" goes through the one-argument overload.
        if (String.IsNullOrEmpty(label))
        {
            Debug.Log("TJManager: 打点" + eventId + " <<<<<<<< ");
            TjManager.Instance.TJCustomEvent(eventId);
        }
        else
        {
            Debug.Log("TJManager: 打点" + eventId + " <<<<<<<<- " + label);
            TjManager.Instance.TJCustomEvent(eventId, label);
        }
    }

    /// <summary>
    /// 统计自定义事件
    /// </summary>
    /// <param name="eventId">自定义事件id</param>
    /// <param name="map">打点参数</param>
    public static void TJCustomEvent(string eventId, Dictionary<string, string> map)
    {
        // A null map sends nothing at all, not even an event without parameters.
        if (null == map) return;
        Debug.Log("TJManager: 打点" + eventId + " <<<<<<<<-- ");
        TjManager.Instance.TJCustomEvent(eventId, map);
    }

    /// <summary>
    /// 开始游戏
    /// </summary>
    /// <param name="level">Level.</param>
    public static void StartLevel(string level)
    {
        Debug.Log("TJManager: 开始游戏 " + level);
        TjManager.Instance.StartLevel(level);
    }


    /// <summary>
    /// 结束游戏
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="score">Score.</param>
    public static void FinishLevel(string level, string score = null)
    {
        // Turning null into "" means TjManager always receives a string score.
        if (null == score)
        {
            score = "";
        }
        Debug.Log("TJManager: 结束游戏 " + level + " - score : " + score);
        TjManager.Instance.FinishLevel(level, score);
    }

    /// <summary>
    /// 失败游戏
    /// </summary>
    /// <param name="level">Level.</param>
    /// <param name="score">Score.</param>
    public static void FailLevel(string level, string score = null)
    {
        // FailLevel handles a null score the same way FinishLevel does.
        if (null == score)
        {
            score = "";
        }
        Debug.Log("TJManager: 失败游戏 " + level + " - score : " + score);
        TjManager.Instance.FailLevel(level, score);
    }

    #endregion
}
