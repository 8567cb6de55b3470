/*
 * Pairs an event name with the combined delegate of its listeners.
 */
using UnityEngine;
using System;

public class EventArg : EventArgs
{
    public string ArgName;
    public Event_CallBack CallBack;

    public enum EventType
    {
        None = 0,
        Video,
        Ready,
    }

}
