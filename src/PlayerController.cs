/*
 * Instantiates the touch-control UI prefab under the first NGUI root and turns its presses into
 * global events. A press sends PlayerPressEvent(true) and then PlayerTouchEvent, and a release
 * sends PlayerPressEvent(false). Because EventManager matches on argument count, listeners need a
 * one-bool handler and an argument-less handler respectively.
 */
using UnityEngine;
using Game;

public class PlayerController : MonoBehaviour
{
    private const string cfg_PrefabPath = "Prefab/UI/TouchControl";
    private UIEventTrigger m_Trigger;
	void Start () 
    {
        // Throws if the object has no SelfAdaption component.
        GetComponent<SelfAdaption>().Adjust();
	}

	// Update is called once per frame
	void Update () {
	    
	}

    public static PlayerController Create()
    {
        GameObject prefab = Resources.Load<GameObject>(cfg_PrefabPath);
        PlayerController controller = null;
        // Returns null when the prefab is not found under Resources.
        if (null != prefab)
        {
            prefab = Instantiate(prefab);
            controller = NGUITools.AddMissingComponent<PlayerController>(prefab);
            prefab.transform.parent = UIRoot.list[0].transform;
            prefab.transform.localPosition = Vector3.zero;
        }

        return controller;
    }

    public void SetEnable(bool enable)
    {
        // Requires a UIEventTrigger on the object, because Awake leaves m_Trigger null otherwise.
        m_Trigger.enabled = enable;
    }
    void Awake()
    {
       m_Trigger = GetComponent<UIEventTrigger>();
        if (null != m_Trigger)
        {
            m_Trigger.onRelease.Add(new EventDelegate(OnPlayerRelease));
            m_Trigger.onPress.Add(new EventDelegate(OnPlayerPress));
        }
    }

    void OnPlayerRelease()
    {
        EventManager.Trigger<bool>("PlayerPressEvent", false);
    }

    void OnPlayerPress()
    {
        EventManager.Trigger<bool>("PlayerPressEvent", true);
        EventManager.Trigger("PlayerTouchEvent");
    }
}
