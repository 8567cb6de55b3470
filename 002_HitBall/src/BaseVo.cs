using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps its own record of listeners and mirrors each registration to the global EventManager so
/// Dispose can remove them all.
/// </summary>
public class BaseVo
{
    private List<EventArg> callbackList = new List<EventArg>();

    /// <summary>
    /// 添加事件监听
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="listener"></param>
    public void AddEventListener(string eventName, Event_CallBack listener)
    {
        EventArg _callbackGroup = callbackList.Find(a => a.ArgName == eventName);
        if (_callbackGroup == null)
        {
            _callbackGroup = new EventArg();
            _callbackGroup.ArgName = eventName;
            _callbackGroup.CallBack = listener;

            callbackList.Add(_callbackGroup);
            // Only the first listener for a name reaches EventManager; later ones are kept only
            // locally.
            EventManager.GetInstance.AddEventListener(eventName, listener);
        }
        else
        {
            // Listeners added here later never reach the hub and will not be dispatched.
            _callbackGroup.CallBack += listener;
        }
    }

    /// <summary>
    /// 移除事件监听
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="listener"></param>
    public void RemoveEventListener(string eventName, Event_CallBack listener)
    {
        EventArg _callbackGroup = callbackList.Find(a => a.ArgName == eventName);
        if (_callbackGroup != null)
        {
            // The hub is told before local removal; removing a listener that is not in the hub
            // does nothing there.
            EventManager.GetInstance.RemoveEventListener(eventName, listener);
            _callbackGroup.CallBack -= listener;
            if (_callbackGroup.CallBack == null)
            {
                callbackList.Remove(_callbackGroup);
            }
        }
    }

    /// <summary>
    /// 调用事件
    /// </summary>
    /// <param name="eventName"></param>
    /// <param name="sender"></param>
    public void DispatchEvent(string eventName, object sender = null)
    {
        EventManager.GetInstance.DispatchEvent(eventName, sender);
    }

    /// <summary>
    /// 销毁事件
    /// </summary>
    public virtual void Dispose()
    {
        // Walks backwards because RemoveEventListener can shrink callbackList.
        for (int i = callbackList.Count - 1; i >= 0; --i)
        {
            RemoveEventListener(callbackList[i].ArgName, callbackList[i].CallBack);
        }
    }
}
