using UnityEngine;

#region Editor
#if UNITY_EDITOR
using UnityEditor;
#endif
#endregion

[ExecuteInEditMode]
public class WayPoint : MonoBehaviour
{
    public int Index = 0;
    public int Group = 0;

    public WayPointType eState = WayPointType.Center;

    public Vector3 size = Vector3.one * 0.3f;

    void Update()
    {
    }
}
