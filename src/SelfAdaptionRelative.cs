using UnityEngine;

public partial class SelfAdaption
{
    /// <summary>
    /// The centre, in the object's own space, and the size of its widget or of its panel's clip
    /// region; an object with neither stands for the whole screen.
    /// </summary>
    static void GetObjectRelativeData(Transform trans, out Vector2 vCenter, out int nWidth, out int nHeight)
    {
        UIWidget widget = trans.GetComponent<UIWidget>();
        UIPanel panel = trans.GetComponent<UIPanel>();
        vCenter = Vector2.zero;
        if (widget != null)
        {
            nWidth = widget.width;
            nHeight = widget.height;
        }
        else if (panel != null)
        {
            Vector4 clip = panel.baseClipRegion;
            vCenter = new Vector2(clip.x, clip.y);
            nWidth = (int)clip.z;
            nHeight = (int)clip.w;
        }
        else
        {
            nWidth = (int)screenSize.x;
            nHeight = (int)screenSize.y;
        }
    }
}
