// Stand-in for NGUI's EventDelegate: a callback kept in the lists of UI events (onClick, onChange...).
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    /// <summary>True when there is a callback and its target object has not been destroyed.</summary>
    public bool isValid
    {
        get
        {
            if (mCallback == null) return false;
            UnityEngine.Object target = mCallback.Target as UnityEngine.Object;
            return (object)target == null || target != null;
        }
    }

    /// <summary>Runs the callback; false when there was nothing valid to run.</summary>
    public bool Execute()
    {
        if (!isValid) return false;
        mCallback();
        return true;
    }

    /// <summary>
    /// Runs every delegate of the list, in order, over a copy of it (so a callback may change the
    /// list). As in the plug-in, an exception in one callback is logged and the others still run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate del in list.ToArray())
        {
            if (del == null) continue;
            try
            {
                del.Execute();
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }
    }

    /// <summary>Adds a delegate to the list unless the same callback is there already.</summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate del in list)
        {
            if (del == ev || (del != null && Equals(del.mCallback, ev.mCallback))) return;
        }
        list.Add(ev);
    }
}
