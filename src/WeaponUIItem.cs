/*
 * A shop grid cell that can show a weapon, ship or scene entry, or an empty placeholder. Create
 * instantiates the prefab under a parent and routes the item id to the matching Init overload,
 * which stores the table record and picks a state from its ID. SetState switches the icon, lock
 * and selection visuals and enables or disables the toggle. The lock visibility in each non-empty
 * state reads the flag last stored by SetLock. Turning the toggle on raises the shop selection
 * event with this item as its argument.
 */
using UnityEngine;

public class WeaponUIItem : MonoBehaviour
{
    const string cfg_Path = "Prefab/UI/WeaponUIItem";
    const string cfg_DefaultItemName = "WeaponDefault";
    
    UISprite    m_Icon;
    UISprite	m_Select;
    UISprite	m_lockSprite;
    UIToggle	m_Toggle;
    

    WeaponDesc  m_WeaponDesc;
    ShipDesc    m_ShipDesc;
    SceneDesc   m_SceneDesc;

    ShopItemState   m_eState;
    bool m_bIsLock;

    /// <summary>
    /// Returns null when the prefab fails to load. Scene entries are found by searching the scene
    /// list for a matching ID, while ship and weapon entries come from direct table lookups.
    /// </summary>
    public static WeaponUIItem Create(int ItemID, ShopItemState eState, Transform parent)
    {
        GameObject Temp = Resources.Load<GameObject>(cfg_Path);
        WeaponUIItem Item = null;
        if (Temp != null)
        {
            Temp = GameObject.Instantiate(Temp);
            Temp.transform.parent = parent;
            Temp.transform.localScale = Vector3.one;
            // Adds the component only when the prefab does not already carry it.
            Item = NGUITools.AddMissingComponent<WeaponUIItem>(Temp);
            switch (eState)
            {
                case ShopItemState.Invail:
                    Item.SetState(ShopItemState.Invail);
                    break;
                case ShopItemState.Scene:
                    Item.Init(Game.TableMgr.GetInstance().GetSceneDescList().Find(p => p.ID == ItemID));
                    break;
                case ShopItemState.Ship:
                    Item.Init(Game.TableMgr.GetInstance().GetShipDesc(ItemID));
                    break;
                case ShopItemState.Weapon:
                    Item.Init(Game.TableMgr.GetInstance().GetWeaponDesc(ItemID));
                    break;                
            }
        }        
        return Item;
    }

    /// <summary>
    /// Reads the ID from whichever record matches the current state; an Invail item reports -1.
    /// </summary>
    public int ItemID
    {
        get
        {
            switch (m_eState)
            {
                case ShopItemState.Scene:
                    return m_SceneDesc.ID;                    
                case ShopItemState.Ship:
                    return m_ShipDesc.ID;                    
                case ShopItemState.Weapon:
                    return m_WeaponDesc.ID;                    
            }
            return -1;
        }
    }

    void Awake()
    {
        m_Icon = transform.Find("Icon").GetComponent<UISprite>();
        m_lockSprite = transform.Find("Lock").GetComponent<UISprite>();
        m_Toggle = GetComponent<UIToggle>();
        m_Toggle.onChange.Add(new EventDelegate(OnBtnClick));

        m_Select = transform.Find("Select").GetComponent<UISprite>();

    }

    void OnBtnClick()
    {
        // NGUI's onChange fires on both check and uncheck, so only the checked side raises the
        // event. Its name is the same string as EventsDefine.Event_ShopWeaponSelect.
        if (UIToggle.current.value)
            EventManager.Trigger("WeaponShopSelectEvent", this);
    }

    public void Init(WeaponDesc desc)
    {
        m_WeaponDesc = desc;
        m_Icon.spriteName = desc.szIconName;
        // An ID of zero or below marks an empty entry, so the item drops to the placeholder state
        // even though the record is kept.
        if (desc.ID > 0)
        {
            SetState(ShopItemState.Weapon);
        }
        else
        {
            SetState(ShopItemState.Invail);
        }

    }

    public void Init(ShipDesc desc)
    {
        m_ShipDesc = desc;
        m_Icon.spriteName = desc.szIconName;
        if (desc.ID > 0)
        {
            SetState(ShopItemState.Ship);
        }
        else
        {
            SetState(ShopItemState.Invail);
        }        
    }
    /// <summary>
    /// Unlike the other overloads, no icon is set here, so the sprite keeps whatever it showed
    /// before.
    /// </summary>
    public void Init(SceneDesc desc)
    {
        m_SceneDesc = desc;
        if (desc.ID > 0)
        {
            SetState(ShopItemState.Scene);
        }
        else
        {
            SetState(ShopItemState.Invail);
        } 
    }

    public void SetLock(bool block)
    {
        m_bIsLock = block;
        // The flag is stored because the weapon, ship and scene state methods reread isLock when
        // they redraw.
        if (m_lockSprite.gameObject.activeSelf != block)
            m_lockSprite.gameObject.SetActive(block);
    }

    public WeaponDesc stWeaponDesc
    {
        get
        {
            return m_WeaponDesc;
        }

    }

    public SceneDesc stSceneDesc
    {
        get
        {
            return m_SceneDesc;
        }
    }
    public ShipDesc stShipDesc
    {
        get
        {
            return m_ShipDesc;
        }
    }
    public bool isLock
    {
        get
        {
            return m_bIsLock;
        }
    }

    public ShopItemState eState
    {
        get
        {
            return m_eState;
        }

    }

    public void SetSelect(bool select)
    {
        m_Toggle.value = select;
    }

    public void SetState(ShopItemState eState)
    {
        // Re-entering the current state is skipped, so the visuals are not refreshed; a lock
        // change on an item already in its state has to go through SetLock.
        if (m_eState == eState)
        {
            return;
        }
        m_eState = eState;
        switch (m_eState)
        {
            case ShopItemState.Invail:
                EnterInvailState();
                break;
            case ShopItemState.Weapon:
                EnterWeaponState();
                break;
            case ShopItemState.Scene:
                EnterSceneState();
                break;
            case ShopItemState.Ship:
                EnterShipState();
                break;
        }

    }

    /// <summary>
    /// The placeholder shows the default sprite, hides the lock and selection frame, and disables
    /// the toggle component.
    /// </summary>
    void EnterInvailState()
    {        
        m_Icon.gameObject.SetActive(true);
        m_Icon.spriteName = cfg_DefaultItemName;

        m_lockSprite.gameObject.SetActive(false);
        m_Select.gameObject.SetActive(false);        
        m_Toggle.enabled = false;
        
    }

    void EnterWeaponState()
    {       
        m_Icon.gameObject.SetActive(true);

        m_lockSprite.gameObject.SetActive(isLock);
        
        m_Select.gameObject.SetActive(true);        
        m_Toggle.enabled = true;

    }

    void EnterShipState()
    {
        m_Icon.gameObject.SetActive(true);
        m_lockSprite.gameObject.SetActive(isLock);
        m_Select.gameObject.SetActive(true);
        m_Toggle.enabled = true;

    }

    void EnterSceneState()
    {
        m_Icon.gameObject.SetActive(true);
        m_lockSprite.gameObject.SetActive(isLock);
        m_Select.gameObject.SetActive(true);
        m_Toggle.enabled = true;

    }


}
