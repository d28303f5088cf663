using UnityEngine;

/// <summary>
/// Camera component that tints the scene's fog; GameLogicSystem calls ChangeColor with the colour of
/// the scene row it picked.
/// </summary>
public class CameraFog : MonoBehaviour
{
    public void ChangeColor(Color color)
    {
        RenderSettings.fogColor = color;
    }
}
