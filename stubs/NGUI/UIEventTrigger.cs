// Stand-in for NGUI's UIEventTrigger: turns the press, release and click messages into delegate lists.
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    /// <summary>The trigger whose lists are running, else null.</summary>
    public static UIEventTrigger current;

    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>The press message: runs onPress (pressed) or onRelease (released) while enabled.</summary>
    void OnPress(bool isPressed)
    {
        Run(isPressed ? onPress : onRelease);
    }

    /// <summary>The click message: runs onClick while enabled.</summary>
    void OnClick()
    {
        Run(onClick);
    }

    void Run(List<EventDelegate> list)
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        UIEventTrigger previous = current;
        current = this;
        try
        {
            EventDelegate.Execute(list);
        }
        finally
        {
            current = previous;
        }
    }
}
