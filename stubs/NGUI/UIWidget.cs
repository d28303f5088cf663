// Stand-in for NGUI's UIWidget: a sized, coloured UI element (base of UILabel and UISprite).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    int mWidth = 100;
    int mHeight = 100;
    Color mColor = Color.white;

    /// <summary>Width in UI pixels (at least 2, as in the plug-in).</summary>
    public int width
    {
        get { return mWidth; }
        set { mWidth = Mathf.Max(2, value); }
    }

    /// <summary>Height in UI pixels (at least 2, as in the plug-in).</summary>
    public int height
    {
        get { return mHeight; }
        set { mHeight = Mathf.Max(2, value); }
    }

    public Color color
    {
        get { return mColor; }
        set { mColor = value; }
    }
}
