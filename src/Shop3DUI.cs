/*
 * Shows a 3D weapon model inside a rectangle of the NGUI screen by giving a separate camera a
 * viewport that matches that rectangle. A single instance is instantiated from the prefab on first
 * use, kept across scene loads, and reused by every later Init3DWeapon call. Init moves the camera
 * viewport and swaps the model under the "ItemPos" child. Enable3DUI shows or hides that instance
 * and does nothing before the first Init3DWeapon call.
 */
using UnityEngine;

public class Shop3DUI : MonoBehaviour
{
    private const string cfg_Path = "Prefab/UI/Shop3DItem";
    private static Shop3DUI g_Instance = null;

    private GameObject m_UI;

    private Transform m_WeaponTrans;
    private Camera m_Camera;

    private ObjType m_eType = ObjType.Invail;

    public static Shop3DUI Init3DWeapon(WeaponDesc desc, Vector3 NGUIPos, float w, float h)
    {
        if(g_Instance == null)
        {
            GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>(cfg_Path));
            g_Instance = NGUITools.AddMissingComponent<Shop3DUI>(go);    
            DontDestroyOnLoad(go);
        }

        g_Instance.Init(desc, NGUIPos, w, h);
        return g_Instance;
    }

    public static void Enable3DUI(bool enable)
    {
        if(g_Instance != null)
        {
            g_Instance.gameObject.SetActive(enable);
        }
    }

    public void Init(WeaponDesc desc, Vector3 NGUIPos, float w, float h)
    {
        // The child and camera are looked up once, on the first Init.
        if(m_WeaponTrans == null)
        {
            m_WeaponTrans = transform.Find("ItemPos");
            m_Camera = GetComponent<Camera>();
        }

        // Converts a centre-origin NGUI position and pixel size into a normalized viewport rect
        // centred on that point. For example, on a 1280×720 screen, a position of (0,0) with size
        // 256×144 gives a size of (0.2, 0.2). The position becomes (640,360), then (0.5, 0.5),
        // then (0.4, 0.4) after subtracting half the size.
        Vector2 screenSize = NGUITools.screenSize;
        Vector2 widthHeight = new Vector2(w / screenSize.x, h / screenSize.y);
        NGUIPos.x += screenSize.x * 0.5f;
        NGUIPos.y += screenSize.y * 0.5f;
        NGUIPos = new Vector3(NGUIPos.x / screenSize.x, NGUIPos.y / screenSize.y);
        NGUIPos.x -= widthHeight.x * 0.5f;
        NGUIPos.y -= widthHeight.y * 0.5f;
        m_Camera.rect = new Rect(NGUIPos, widthHeight);

        // The previous model goes back to the resource manager before the new one is created, so
        // only one model stays under ItemPos.
        if (m_UI != null)
        {
            Game.ResourceMgr.DestroyObj(m_eType, m_UI);
        }
        m_UI = Game.ResourceMgr.CreateUIWeapon(desc);
        m_UI.transform.parent = m_WeaponTrans;
        m_UI.transform.localPosition = Vector3.zero;
        m_UI.transform.localEulerAngles = Vector3.zero;
    }
}
