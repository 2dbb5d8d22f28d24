/*
 * Keeps one multicast delegate per event in a static table: AddListener combines a callback into
 * the entry, RemoveListener takes it out and drops the entry once empty, and Broadcast casts the
 * entry back to the delegate type it is given and invokes it.
 */
using System;
using System.Collections.Generic;

public enum EventType
{
    goldAmountChanged,
    showPickUpRewardInfo,
    showPropChangeInfo,
}

/// <summary>
/// Listeners by event; a broadcast reaches every listener registered for that event at that moment.
/// </summary>
public static class EventCenter
{
    private static Dictionary<EventType, Delegate> mEventTable = new Dictionary<EventType, Delegate>();

    private static void addDelegate(EventType eventType, Delegate callBack)
    {
        Delegate tmpDel;
        mEventTable.TryGetValue(eventType, out tmpDel);
        // With no entry yet, Combine returns callBack itself; delegates of different types throw
        // ArgumentException here, so each event keeps one signature.
        mEventTable[eventType] = Delegate.Combine(tmpDel, callBack);
    }

    private static void removeDelegate(EventType eventType, Delegate callBack)
    {
        Delegate tmpDel;
        if (mEventTable.TryGetValue(eventType, out tmpDel))
        {
            // Remove takes out the last matching occurrence, so a callback added twice needs two
            // removals.
            tmpDel = Delegate.Remove(tmpDel, callBack);
            if (tmpDel == null)
            {
                mEventTable.Remove(eventType);
            }
            else
            {
                mEventTable[eventType] = tmpDel;
            }
        }
    }

    public static void AddListener(EventType eventType, Action callBack)
    {
        addDelegate(eventType, callBack);
    }

    public static void AddListener<T, X, Y>(EventType eventType, Action<T, X, Y> callBack)
    {
        addDelegate(eventType, callBack);
    }

    public static void RemoveListener(EventType eventType, Action callBack)
    {
        removeDelegate(eventType, callBack);
    }

    public static void RemoveListener<T, X, Y>(EventType eventType, Action<T, X, Y> callBack)
    {
        removeDelegate(eventType, callBack);
    }

    public static void Broadcast(EventType eventType)
    {
        Delegate tmpDel;
        // No entry means no listeners, and nothing happens; the entry must hold an Action, else
        // the cast throws InvalidCastException.
        if (mEventTable.TryGetValue(eventType, out tmpDel))
        {
            ((Action)tmpDel)();
        }
    }

    public static void Broadcast<T, X, Y>(EventType eventType, T arg1, X arg2, Y arg3)
    {
        Delegate tmpDel;
        if (mEventTable.TryGetValue(eventType, out tmpDel))
        {
            ((Action<T, X, Y>)tmpDel)(arg1, arg2, arg3);
        }
    }
}
