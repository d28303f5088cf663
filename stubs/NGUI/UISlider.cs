// Stand-in for NGUI's UISlider: a bar filled to a value between 0 and 1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    /// <summary>The fill, clamped to 0..1.</summary>
    public float value
    {
        get { return mValue; }
        set { mValue = Mathf.Clamp01(value); }
    }
}
