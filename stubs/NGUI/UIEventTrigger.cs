// Stand-in for NGUI's UIEventTrigger: turns the press and release messages into delegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    /// <summary>The press message: runs onPress (pressed) or onRelease (released) while enabled.</summary>
    void OnPress(bool isPressed)
    {
        Run(isPressed ? onPress : onRelease);
    }

    void Run(List<EventDelegate> list)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        EventDelegate.Execute(list);
    }
}
