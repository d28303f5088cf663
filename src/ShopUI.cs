/*
 * Runs the shop screen: tabbed grids of item widgets, a detail panel, a 3D weapon preview and a
 * buy/use button. Init wires the child widgets and handlers and must run before InitItems, which
 * builds the weapon grid and selects the current weapon. A selection arrives through
 * OnSelectWeapon, either from "WeaponShopSelectEvent" while the screen is enabled or from
 * InitItemSelect. It stores m_curSelectItem and refreshes the details and the button. Buying,
 * unlocking and coin rewards all read that field and the data held by ServerDataSystem.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShopUI : MonoBehaviour
{
    private UIButton m_BackBtn;
    private UILabel m_CurCostLabel;

    private UILabel m_SelectName;
    private UILabel m_SelectDesc1;
    private UILabel m_SelectDesc2;
    private UILabel m_LockDesc; 

    private UITable m_Table;

    private UIButton m_BuyBtn;

    private UILabel m_BuyBtnCost;
    private UILabel m_BuyBtnNotice;

    private UIToggle m_LeftToggle;
    private UIToggle m_MiddleToggle;
    private UIToggle m_RightToggle;

    /// <summary>
    /// Finds every child widget by a fixed path under this transform and hooks the click and toggle
    /// handlers. A missing path throws at GetComponent. Delegates are added rather than replaced,
    /// so this is meant to run once.
    /// </summary>
    public void Init()
    {
        m_BackBtn = transform.Find("BackBtn").GetComponent<UIButton>();
        m_BackBtn.onClick.Add(new EventDelegate(OnExit));

        m_CurCostLabel = transform.Find("CoinBottom/Cost").GetComponent<UILabel>();
        
        m_SelectName = transform.Find("IntroContent/Name").GetComponent<UILabel>();
        m_SelectDesc1 = transform.Find("IntroContent/Desc1").GetComponent<UILabel>();
        m_SelectDesc2 = transform.Find("IntroContent/Desc2").GetComponent<UILabel>();
        m_LockDesc = transform.Find("IntroContent/LockDesc").GetComponent<UILabel>();
        m_3DSprite = transform.Find("IntroContent/Select").GetComponent<UISprite>();
        
        m_Table = transform.Find("ItemContent/View/Table").GetComponent<UITable>();

        m_BuyBtn = transform.Find("BtnLayer/BuyBtn").GetComponent<UIButton>();
        m_BuyBtnCost = m_BuyBtn.transform.Find("cost").GetComponent<UILabel>();
        m_BuyBtnNotice = m_BuyBtn.transform.Find("word").GetComponent<UILabel>();

        m_VideoBtn = transform.Find("BtnLayer/Video").GetComponent<UIButton>();
        m_ShareBtn = transform.Find("BtnLayer/Share").GetComponent<UIButton>();

        m_VideoCoin = m_VideoBtn.transform.Find("cost").GetComponent<UILabel>();
        m_ShareCoin = m_ShareBtn.transform.Find("cost").GetComponent<UILabel>();

        m_BuyBtn.onClick.Add(new EventDelegate(OnBuyBtn));
        m_VideoBtn.onClick.Add(new EventDelegate(OnVideoBtn));
        m_ShareBtn.onClick.Add(new EventDelegate(OnShareBtn));

        m_BuyBtnUseLabel = m_BuyBtn.transform.Find("Use").GetComponent<UILabel>();

        m_LeftToggle = transform.Find("Bottom/Left").GetComponent<UIToggle>();
        m_MiddleToggle = transform.Find("Bottom/Middle").GetComponent<UIToggle>();
        m_RightToggle = transform.Find("Bottom/Right").GetComponent<UIToggle>();

        m_IntroTrans = transform.Find("IntroContent");

        m_LeftToggle.onChange.Add(new EventDelegate(OnToggleChanged));
        m_MiddleToggle.onChange.Add(new EventDelegate(OnToggleChanged));
        m_RightToggle.onChange.Add(new EventDelegate(OnToggleChanged));

        // Reward amounts on the video and share buttons come from the config in ServerDataSystem,
        // so that config must be loaded before Init.
        UpdateShareBtnMsg();
        UpdateVedioLabelMsg();
        // Only the Left (weapon) tab keeps an active UIToggle. The Middle and Right toggle
        // components are disabled, and the lock text stays hidden until a locked item is selected.
        m_MiddleToggle.enabled = false;
        m_RightToggle.enabled = false;
        m_LockDesc.gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds the weapon grid and then selects the player's current weapon, which fills the detail
    /// panel, the 3D preview and the buy button. Init must have run first so that m_Table exists.
    /// </summary>
    public void InitItems()
    {
        InitWeapon();
        InitItemSelect(ShopItemState.Weapon);
    }

    /// <summary>
    /// Widgets for each tab: real items first, then blank padding items. The toggle handler shows
    /// one list and hides the others.
    /// </summary>
    List<WeaponUIItem> WeaponList = new List<WeaponUIItem>();
    List<WeaponUIItem> ShipList = new List<WeaponUIItem>();
    List<WeaponUIItem> SceneList = new List<WeaponUIItem>();

    /// <summary>
    /// Grid page size used when padding a list with blank items.
    /// </summary>
    const int cfg_PageCount = 15;

    private UILabel m_BuyBtnUseLabel;
    /// <summary>
    /// The item whose details and button are shown. It is null until the first selection, which
    /// UpdateBuyBtnMsg and OnBuyBtn check before use.
    /// </summary>
    private WeaponUIItem m_curSelectItem;

    private void InitWeapon()
    {
        Dictionary<int, int> OwnWeaponDict = ServerDataSystem.GetInstance().PlayerLocalData.OwnWeaponDict;
        List<WeaponDesc> weaponDescList = Game.TableMgr.GetInstance().GetWeaponDescList();
        if(weaponDescList != null)
        {
            // Only weapons in the Normal group appear in the shop.
            weaponDescList = weaponDescList.FindAll(p =>
            {
                return p.eGroup == WeaponGroup.Normal;
            });
        }
        int count = 0;
        WeaponUIItem item = null;
        if (weaponDescList != null)
        {
            count = weaponDescList.Count;
            foreach (var desc in weaponDescList)
            {
                item = WeaponUIItem.Create(desc.ID, ShopItemState.Weapon, m_Table.transform);
                if (item != null)
                {
                    WeaponList.Add(item);
                    // An item is locked when its ID is missing from the player's owned-weapon
                    // dictionary; the dictionary values are not read here.
                    bool isLock = !OwnWeaponDict.ContainsKey(desc.ID);
                    item.SetLock(isLock);
                }
            }
        }

        // Pads the grid with blanks. For example, 7 weapons give 15 − 7 = 8 blanks. 20 weapons
        // give 15 − 20 % 15 = 10 blanks, which fills two pages of 30.
        int invailNum = 0;
        if(count <= cfg_PageCount)
        {
            invailNum = cfg_PageCount - count;
        }
        else
        {
            invailNum = cfg_PageCount - (count % cfg_PageCount);
        }
        for(int i = 0; i < invailNum; i ++)
        {
            // Blank items use ID 0 and the Invail state. RandWeaponAndUpdateUI filters on the
            // Weapon state, so blanks are never picked for unlocking.
            item = WeaponUIItem.Create(0, ShopItemState.Invail, m_Table.transform);
            item.SetState(ShopItemState.Invail);
            WeaponList.Add(item);
        }

        // Repositions once, after all children exist, so the table lays them out in creation
        // order.
        m_Table.Reposition();
    }

    /// <summary>
    /// Applies the same build and padding steps as InitWeapon to the ship descriptions, the
    /// owned-ship dictionary and ShipList, but without a group filter.
    /// </summary>
    private void InitShip()
    {
        Dictionary<int, int> OwnShipDict = ServerDataSystem.GetInstance().PlayerLocalData.OwnShipDict;
        List<ShipDesc> shipDescList = Game.TableMgr.GetInstance().GetShipDescList();
        int count = shipDescList != null ? shipDescList.Count : 0;
        WeaponUIItem item = null;
        if (shipDescList != null && count > 0)
        {
            foreach (var desc in shipDescList)
            {
                item = WeaponUIItem.Create(desc.ID, ShopItemState.Ship, m_Table.transform);
                if (item != null)
                {
                    ShipList.Add(item);
                    bool isLock = !OwnShipDict.ContainsKey(desc.ID);
                    item.SetLock(isLock);
                }
            }
        }

        int invailNum = 0;
        if (count <= cfg_PageCount)
        {
            invailNum = cfg_PageCount - count;
        }
        else
        {
            invailNum = cfg_PageCount - (count % cfg_PageCount);
        }
        for (int i = 0; i < invailNum; i++)
        {
            item = WeaponUIItem.Create(0, ShopItemState.Invail, m_Table.transform);
            item.SetState(ShopItemState.Invail);
            ShipList.Add(item);
        }

        m_Table.Reposition();
    }

    /// <summary>
    /// Relocks the grid item with this ID without touching saved data or the buy button; an unknown
    /// ID is ignored.
    /// </summary>
    public void LockWeapon(int WeaponID)
    {
        var item = WeaponList.Find(p=> { return p.ItemID == WeaponID; });
        if(item != null)
        {
            item.SetLock(true);
        }
    }

    public void UnlockWeapon(int weaponID)
    {
        var item = WeaponList.Find(p => { return p.ItemID == weaponID; });
        if (item != null)
        {
            item.SetLock(false);
        }
        // When the unlocked weapon is the one on display, the buy button switches from the cost
        // layout to the Use label.
        if(m_curSelectItem != null && m_curSelectItem.ItemID == weaponID)
        {
            UpdateBuyBtnMsg();
        }
    }

    /// <summary>
    /// Reposition is skipped until Init has found the table; the coin label and the buy button are
    /// refreshed each time the shop opens.
    /// </summary>
    void OnEnable()
    {
        AddEvent();

        if (m_Table != null)
        {
            m_Table.Reposition();
            SetCurCost(ServerDataSystem.GetInstance().PlayerLocalData.Coin);
            UpdateBuyBtnMsg();
        }

        // Enable3DUI does nothing until the first weapon selection has created the preview.
        Shop3DUI.Enable3DUI(true);
    }

    void OnDisable()
    {
        DelEvent();
    }

    void AddEvent()
    {
        // Subscribed in OnEnable and removed in OnDisable with the same method, so grid selections
        // reach this screen only while it is active.
        EventManager.Add<WeaponUIItem>("WeaponShopSelectEvent", OnSelectWeapon);
    }

    void DelEvent()
    {
        EventManager.Remove<WeaponUIItem>("WeaponShopSelectEvent", OnSelectWeapon);
    }

    private void SetCurCost(decimal coin)
    {
        // [b] is NGUI bold markup; the amount goes through the shared coin formatter.
        m_CurCostLabel.text = "[b]" + Game.GameTool.FormatCoin(coin, 2);
    }


    private void UpdateSelectItemMsg()
    {
        // Dispatches on the selected item's state; any other state leaves the detail panel
        // unchanged.
        switch(m_curSelectItem.eState)
        {
            case ShopItemState.Weapon:
                UpdateSelectWeapon();
                break;
            case ShopItemState.Ship:
                UpdateSelectShip();
                break;
        }
    }

    private UISprite m_3DSprite;
    private Transform m_IntroTrans;

    private void UpdateSelectWeapon()
    {
        WeaponDesc desc = m_curSelectItem.stWeaponDesc;
        m_SelectName.text = "[b]" + desc.Name;
        string maxNumStr = "∞";
        // Weapon ID 1, or any bullet count of 99999 or more, is shown as ∞. A count of 50 shows as
        // "50".
        if(desc.ID != 1 && desc.MaxBulletNum < 99999)
        {
            maxNumStr = desc.MaxBulletNum.ToString();
        }
        m_SelectDesc1.text = string.Format(Localization.Get("UI_Shop_MaxBulletNum"), maxNumStr);
        m_SelectDesc2.text = string.Format(Localization.Get("UI_Shop_ShootSpeed"), desc.ShootSpeed.ToString("0"));
        m_LockDesc.text = Localization.Get(desc.DescKey);
        // The description text is visible only while the selected weapon is locked.
        m_LockDesc.gameObject.SetActive(m_curSelectItem.isLock);
        // Passes the preview sprite's position in this panel's local space, and its size scaled by
        // IntroContent's scale. Shop3DUI centres the camera rectangle on that point, so the model
        // draws over the sprite area.
        Vector3 vLocalScale = m_IntroTrans.localScale;
        Shop3DUI.Init3DWeapon(desc, transform.InverseTransformPoint( m_3DSprite.transform.position), m_3DSprite.width * vLocalScale.x, m_3DSprite.height * vLocalScale.y);
        // Uses activeSelf, so a selection made while the shop is hidden creates the preview but
        // leaves it switched off.
        Shop3DUI.Enable3DUI(gameObject.activeSelf);
    }

    private void UpdateSelectShip()
    {
        ShipDesc desc = m_curSelectItem.stShipDesc;
        m_SelectName.text = "[b]" + desc.Name;
        m_SelectDesc1.text = string.Empty;
        m_SelectDesc2.text = string.Empty;
        m_LockDesc.text = string.Empty;
        // Ships show only their name; the stat and description lines are cleared.
        m_LockDesc.gameObject.SetActive(m_curSelectItem.isLock);
    }

    private void UpdateBuyBtnMsg()
    {
        if(m_curSelectItem != null)
        {
            switch(m_curSelectItem.eState)
            {
                case ShopItemState.Weapon:
                    UpdateBuyWeaponMsg();
                    break;
                case ShopItemState.Ship:
                    UpdateBuyShipMsg();
                    break;
                case ShopItemState.Scene:
                    break;
            }
        }
    }

    private void UpdateBuyWeaponMsg()
    {
        // A locked weapon offers a random unlock at Config.nRandomWeaponCost, enabled only when
        // Coin is at least that cost. For example, 900 coins against a cost of 1000 gives the
        // disabled sprite. An unlocked weapon shows only the Use label, and the button is always
        // enabled.
        if (m_curSelectItem.isLock)
        {
            bool enable = ServerDataSystem.GetInstance().PlayerLocalData.Coin >= ServerDataSystem.GetInstance().Config.nRandomWeaponCost;
            m_BuyBtnCost.text = "[b]" + Game.GameTool.FormatCoin(ServerDataSystem.GetInstance().Config.nRandomWeaponCost, 2);
            m_BuyBtnNotice.text = Localization.Get("UI_Shop_PassLevelGet");
            m_BuyBtn.enabled = enable;
            m_BuyBtn.normalSprite = enable ? btnEnableSprite : btnDisableSprite;
            m_BuyBtnCost.gameObject.SetActive(true);
            m_BuyBtnNotice.gameObject.SetActive(true);
            m_BuyBtnUseLabel.gameObject.SetActive(false);
            Transform coinTypeSprite = m_BuyBtnCost.transform.Find("Sprite");
            // Places the coin icon just past half the label width; a label width of 60 puts it at
            // x = 31.
            coinTypeSprite.localPosition = new Vector3(m_BuyBtnCost.width * 0.5f + 1, 0, 0);
        }
        else
        {
            m_BuyBtnCost.gameObject.SetActive(false);
            m_BuyBtnNotice.gameObject.SetActive(false);
            m_BuyBtnUseLabel.gameObject.SetActive(true);
            m_BuyBtn.enabled = true;
            m_BuyBtn.normalSprite = btnEnableSprite;
        }
    }

    private void UpdateBuyShipMsg()
    {
        // A locked ship can never be bought: the button is disabled and shows a ∞ cost with a wait
        // notice.
        if (m_curSelectItem.isLock)
        {
            bool enable = false;
            m_BuyBtnCost.text = "[b]∞";
            m_BuyBtnNotice.text = "Please Wait";
            m_BuyBtn.enabled = enable;
            m_BuyBtn.normalSprite = enable ? btnEnableSprite : btnDisableSprite;
            m_BuyBtnCost.gameObject.SetActive(true);
            m_BuyBtnNotice.gameObject.SetActive(true);
            m_BuyBtnUseLabel.gameObject.SetActive(false);
            Transform coinTypeSprite = m_BuyBtnCost.transform.Find("Sprite");
            coinTypeSprite.localPosition = new Vector3(m_BuyBtnCost.width * 0.5f + 1, 0, 0);
        }
        else
        {
            m_BuyBtnCost.gameObject.SetActive(false);
            m_BuyBtnNotice.gameObject.SetActive(false);
            m_BuyBtnUseLabel.gameObject.SetActive(true);
            m_BuyBtn.enabled = true;
            m_BuyBtn.normalSprite = btnEnableSprite;
        }
    }

    /// <summary>
    /// Sprite names assigned to normalSprite to mark the buy button as usable or not.
    /// </summary>
    private string btnEnableSprite = "NoticeBtn";
    private string btnDisableSprite = "InvailLevelUp";

    UILabel m_VideoCoin;
    UILabel m_ShareCoin;

    void UpdateVedioLabelMsg()
    {
        m_VideoCoin.text = "[b]+ " + Game.GameTool.FormatCoin(ServerDataSystem.GetInstance().Config.nVedioCoin, 2);

        Transform coinTypeSprite = m_VideoBtn.transform.Find("cost/Sprite");
        // The video coin icon gets a fixed offset of 5 units to the left, not one based on the
        // label width.
        coinTypeSprite.localPosition = Vector3.right * -5;
    }

    void UpdateShareBtnMsg()
    {
        m_ShareCoin.text = "[b]+ " + Game.GameTool.FormatCoin(ServerDataSystem.GetInstance().Config.nShareCoin, 2);
    }

    UIButton m_VideoBtn;
    UIButton m_ShareBtn;

    /// <summary>
    /// Hides the shop and asks ancestors to run UpdateCoin, with no error if none has it. It then
    /// hides the 3D preview, which lives outside this hierarchy.
    /// </summary>
    private void OnExit()
    {
        gameObject.SetActive(false);
        SendMessageUpwards("UpdateCoin", SendMessageOptions.DontRequireReceiver);
        Shop3DUI.Enable3DUI(false);
    }

    /// <summary>
    /// Shared entry point for event-driven and direct selection; it stores the item before both
    /// refresh steps read it.
    /// </summary>
    private void OnSelectWeapon(WeaponUIItem item)
    {
        m_curSelectItem = item;
        UpdateSelectItemMsg();
        UpdateBuyBtnMsg();
    }

    private void OnVideoBtn()
    {
        ThirdPartAdvertisement.PlayVideo(AdvertiseType.shopcoin, dResult =>
        {
            // Coins are added only when the callback reports success. The coin label is refreshed
            // afterwards so it shows the new balance.
            if (dResult)
            {
                ServerDataSystem.GetInstance().AddCoin(ServerDataSystem.GetInstance().Config.nVedioCoin, true);
                SoundMgr.GetInstance().Play2DSound(AudioType.Reward, false, 1f);
                SetCurCost(ServerDataSystem.GetInstance().PlayerLocalData.Coin);
            }
        });
    }

    private void OnShareBtn()
    {

    }

    private void OnBuyBtn()
    {
        // Does nothing when nothing is selected; Scene items have no action.
        if (m_curSelectItem != null)
        {
            switch (m_curSelectItem.eState)
            {
                case ShopItemState.Weapon:
                    BuyWeaponLogic();
                    break;
                case ShopItemState.Ship:
                    BuyShipLogic();
                    break;
                case ShopItemState.Scene:
                    break;
            }
        }
    }

    private void BuyWeaponLogic()
    {
        // An owned weapon is equipped: WeaponSelectEvent carries its description to listeners, a
        // sound plays and the shop closes. A locked one triggers a random unlock instead.
        if(!m_curSelectItem.isLock)
        {
            EventManager.Trigger<WeaponDesc>("WeaponSelectEvent", m_curSelectItem.stWeaponDesc);
            SoundMgr.GetInstance().Play2DSound(AudioType.ChangeWeapon, false, 1f);
            OnExit();
        }
        else
        {
            RandWeaponAndUpdateUI();
        }
    }

    private void BuyShipLogic()
    {
        if(!m_curSelectItem.isLock)
        {
        }
    }

    /// <summary>
    /// Unlocks a random locked weapon, which need not be the selected one, and charges
    /// Config.nRandomWeaponCost. No coin check happens here; the buy button's enabled state
    /// reflects whether the player can pay.
    /// </summary>
    void RandWeaponAndUpdateUI()
    {
        // Picks only real weapon items that are locked. If none remain, nothing is unlocked and no
        // coins are taken.
        List<WeaponUIItem> itemList = WeaponList.FindAll(p=> { return p.isLock && p.eState == ShopItemState.Weapon; });
        if(itemList.Count > 0)
        {
            // The int overload of Random.Range excludes the upper bound, so the index is always
            // valid; for example, 4 items give 0 to 3.
            int index = UnityEngine.Random.Range(0, itemList.Count);
            WeaponUIItem item = itemList[index];
            // The grid item, the saved unlock and the coin total are changed together and saved
            // once. The labels are refreshed last so they read the new balance.
            item.SetLock(false);
            ServerDataSystem.GetInstance().UnlockWeapon(item.ItemID, false);
            ServerDataSystem.GetInstance().SubCoin(ServerDataSystem.GetInstance().Config.nRandomWeaponCost, false);
            ServerDataSystem.GetInstance().SaveToLocal();
            SetCurCost(ServerDataSystem.GetInstance().PlayerLocalData.Coin);
            // If the unlocked weapon was the selected one, the button now shows Use; otherwise
            // affordability is rechecked against the lower balance.
            UpdateBuyBtnMsg();
        }
    }

    private void OnToggleChanged()
    {
        // onChange fires for the toggle turning off as well as the one turning on. Only the toggle
        // turned on acts, and it is matched by its GameObject name.
        if (UIToggle.current.value)
        {
            switch (UIToggle.current.name)
            {
                case "Left":
                    EnableList(WeaponList, true);
                    EnableList(ShipList, false);
                    EnableList(SceneList, false);
                    InitItemSelect(ShopItemState.Weapon);
                    break;
                case "Middle":
                    EnableList(WeaponList, false);
                    EnableList(ShipList, true);
                    EnableList(SceneList, false);
                    InitItemSelect(ShopItemState.Ship);
                    break;
                case "Right":
                    EnableList(WeaponList, false);
                    EnableList(ShipList, false);
                    EnableList(SceneList, true);
                    InitItemSelect(ShopItemState.Scene);
                    break;
            }
            // Lays out the table again after the visibility change.
            m_Table.Reposition();
        }
    }

    private void EnableList(List<WeaponUIItem> list, bool enable)
    {
        // Null or empty lists are skipped.
        if(list != null && list.Count > 0)
        {
            foreach(var item in list)
            {
                item.gameObject.SetActive(enable);
            }
        }
    }

    /// <summary>
    /// Selects the player's current item for a tab from the saved IDs. If no item in the list has
    /// that ID, the previous selection and panels stay as they were.
    /// </summary>
    private void InitItemSelect(ShopItemState eState)
    {
        List<WeaponUIItem> lstItem = null;
        int selectID = 0;
        switch (eState)
        {
            case ShopItemState.Weapon:
                lstItem = WeaponList;
                selectID = ServerDataSystem.GetInstance().PlayerLocalData.CurWeaponID;
                break;
            case ShopItemState.Ship:
                lstItem = ShipList;
                selectID = ServerDataSystem.GetInstance().PlayerLocalData.CurShipID;
                break;
            case ShopItemState.Scene:
                lstItem = SceneList;
                selectID = ServerDataSystem.GetInstance().PlayerLocalData.CurSceneID;
                break;
        }
        if (lstItem != null)
        {
            WeaponUIItem item = lstItem.Find(p => { return p.ItemID == selectID; });
            if(item != null)
            {
                // Marks the widget as selected and then refreshes the panels through
                // OnSelectWeapon directly, which works even before OnEnable has subscribed to the
                // event.
                item.SetSelect(true);
                OnSelectWeapon(item);
            }
        }
    }
}
