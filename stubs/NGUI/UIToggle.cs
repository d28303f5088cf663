// Stand-in for NGUI's UIToggle: a check box or, with a group, one option of a radio group.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    /// <summary>The live toggles (from Awake to OnDestroy, so inactive ones keep their group).</summary>
    public static List<UIToggle> list = new List<UIToggle>();

    /// <summary>The toggle whose onChange list is running, else null.</summary>
    public static UIToggle current;

    /// <summary>Radio group: turning one toggle of a non-zero group on turns the others off.</summary>
    public int group = 0;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool mValue;
    [System.NonSerialized] bool mLive;

    /// <summary>
    /// The checked state. Setting a new state on a live toggle first turns the other checked
    /// toggles of its group off (when turning on), then runs onChange with current set to this
    /// toggle. Before the toggle has woken (a template, or a layout being built) the state is only
    /// kept, as the plug-in does before a toggle starts.
    /// </summary>
    public bool value
    {
        get { return mValue; }
        set { Set(value); }
    }

    void Set(bool state)
    {
        if (state == mValue) return;
        if (!mLive)
        {
            mValue = state;
            return;
        }
        if (state) TurnOffOthers();
        mValue = state;
        Notify();
    }

    /// <summary>Runs onChange with current set to this toggle.</summary>
    void Notify()
    {
        UIToggle previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = previous;
        }
    }

    /// <summary>Turns off the other checked toggles of this toggle's group (none for group 0).</summary>
    void TurnOffOthers()
    {
        if (group == 0) return;
        foreach (UIToggle other in list.ToArray())
        {
            if (other != null && !ReferenceEquals(other, this) && other.group == group && other.mValue) other.Set(false);
        }
    }

    /// <summary>Joins the live toggles; one that starts checked turns the others of its group off.</summary>
    void Awake()
    {
        if (!list.Exists(t => ReferenceEquals(t, this))) list.Add(this);
        mLive = true;
        if (mValue) TurnOffOthers();
    }

    /// <summary>A toggle that starts checked tells its onChange when it starts, as the plug-in does.</summary>
    void Start()
    {
        if (mValue) Notify();
    }

    void OnDestroy()
    {
        mLive = false;
        list.RemoveAll(t => ReferenceEquals(t, this));
    }

    /// <summary>The click message: flips the state while enabled; a checked option of a group stays checked.</summary>
    void OnClick()
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        if (mValue && group != 0) return;
        value = !mValue;
    }
}
