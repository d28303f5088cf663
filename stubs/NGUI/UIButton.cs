// Stand-in for NGUI's UIButton: runs its onClick list when clicked while enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();

    string mNormalSprite;

    /// <summary>Whether the button takes clicks (the component's enabled state).</summary>
    public bool isEnabled
    {
        get { return enabled; }
    }

    /// <summary>The sprite shown in the normal state; setting it shows it on the UISprite of this object.</summary>
    public string normalSprite
    {
        get { return mNormalSprite; }
        set
        {
            mNormalSprite = value;
            UISprite sprite = GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(value)) sprite.spriteName = value;
        }
    }

    void Awake()
    {
        UISprite sprite = GetComponent<UISprite>();
        if (sprite == null) return;
        if (string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = sprite.spriteName;
        else sprite.spriteName = mNormalSprite;
    }

    /// <summary>The click message: runs onClick while the button is enabled and shown.</summary>
    void OnClick()
    {
        if (!isEnabled || !gameObject.activeInHierarchy) return;
        EventDelegate.Execute(onClick);
    }
}
