// Stand-in for NGUI's UIPanel: a UI area with an optional clip region.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    Vector4 mClipRegion = Vector4.zero;

    /// <summary>Clip region: centre (x, y) and size (z = width, w = height); a zero size means no clipping.</summary>
    public Vector4 baseClipRegion
    {
        get { return mClipRegion; }
        set { mClipRegion = value; }
    }

    /// <summary>The clip width, or the screen's when the panel does not clip.</summary>
    public float width
    {
        get { return mClipRegion.z > 0f ? mClipRegion.z : NGUITools.screenSize.x; }
    }

    /// <summary>The clip height, or the screen's when the panel does not clip.</summary>
    public float height
    {
        get { return mClipRegion.w > 0f ? mClipRegion.w : NGUITools.screenSize.y; }
    }
}
