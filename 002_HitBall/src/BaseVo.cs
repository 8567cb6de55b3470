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
        }
        else
        {
            _callbackGroup.CallBack += listener;
        }
        // Every listener reaches the hub, the first for a name and any later one.
        EventManager.GetInstance.AddEventListener(eventName, listener);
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
        // Walks backwards because RemoveEventListener can shrink callbackList. Each listener is
        // removed on its own, since the hub may hold them apart among other objects' listeners.
        for (int i = callbackList.Count - 1; i >= 0; --i)
        {
            EventArg arg = callbackList[i];
            foreach (Event_CallBack listener in arg.CallBack.GetInvocationList())
                RemoveEventListener(arg.ArgName, listener);
        }
    }
}
