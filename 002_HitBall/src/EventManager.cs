/*
 * A process-wide event hub, created once when the class is loaded and reached through GetInstance.
 * Each event name maps to one EventArg holding a multicast delegate. Dispatch calls that delegate
 * for the given name, and a name with no listeners is dropped silently.
 */
using System.Collections.Generic;
using UnityEngine;

public class EventManager
{
    private List<EventArg> callbackList = new List<EventArg>();
    private EventManager()
    {
    }
    private static EventManager eventManager = new EventManager();
    public static EventManager GetInstance
    {
        get
        {
            return eventManager;
        }
    }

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
            // Removing before adding keeps one copy of a delegate that is added twice, so it fires
            // once per dispatch.
            _callbackGroup.CallBack -= listener;
            _callbackGroup.CallBack += listener;
        }
    }
    public void RemoveEventListener(string eventName, Event_CallBack listener)
    {
        EventArg _callbackGroup = callbackList.Find(a => a.ArgName == eventName);
        if (_callbackGroup != null)
        {
            _callbackGroup.CallBack -= listener;
            // A name is forgotten once its last listener is gone, so the list holds only names
            // that have listeners.
            if (_callbackGroup.CallBack == null)
            {
                callbackList.Remove(_callbackGroup);
            }
        }
    }


    public void DispatchEvent(string eventName, object sender = null)
    {
        EventArg _callbackGroup = callbackList.Find(a => a.ArgName == eventName);
        if (_callbackGroup != null)
        {
            // Listeners run in the order they were added; an exception thrown by one stops the
            // ones after it.
            _callbackGroup.CallBack(sender);
        }
    }

    public void RemoveAllEvent()
    {
        // Walks backwards because removing a group's whole delegate empties it, and the empty
        // group is then removed from callbackList.
        for (int i = callbackList.Count - 1; i >= 0; --i)
        {
            RemoveEventListener(callbackList[i].ArgName, callbackList[i].CallBack);
        }
    }

}
