// Stand-in for NGUI's UITweener: the base of tweens that move a value from 'from' to 'to' over a duration.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    /// <summary>Seconds from one end to the other.</summary>
    public float duration = 1f;

    /// <summary>Run when the tween reaches the end of its direction.</summary>
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    float mFactor = 0f;
    float mDirection = 1f;

    public void AddOnFinished(EventDelegate del)
    {
        EventDelegate.Add(onFinished, del);
    }

    public void PlayForward()
    {
        Play(true);
    }

    public void PlayReverse()
    {
        Play(false);
    }

    /// <summary>Sets the direction and enables the tween; it shows its current point at once.</summary>
    public void Play(bool forward)
    {
        mDirection = forward ? 1f : -1f;
        enabled = true;
        Sample(mFactor);
    }

    /// <summary>Goes back to the start of the current direction and shows it.</summary>
    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample(mFactor);
    }

    /// <summary>Advances toward the end of the direction; at the end, disables itself and runs onFinished.</summary>
    public void Update()
    {
        float delta = Time.deltaTime;

        // A step that lands within float rounding of an end counts as reaching it.
        float next = duration > 0f ? mFactor + mDirection * delta / duration : mDirection;
        mFactor = next >= 1f - 1e-5f ? 1f : next <= 1e-5f ? 0f : next;
        Sample(mFactor);

        bool finished = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
        if (!finished) return;

        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    /// <summary>Shows the value at a factor (0 = from, 1 = to).</summary>
    public void Sample(float factor)
    {
        OnUpdate(Mathf.Clamp01(factor));
    }

    /// <summary>Applies the value at a factor to the target.</summary>
    protected abstract void OnUpdate(float factor);
}
