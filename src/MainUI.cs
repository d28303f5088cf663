/*
 * Drives the main game screen: the home menu with property upgrades, weapon model and settings,
 * the in-fight HUD with stage label and health bar, and the result, offline-reward, exit and
 * free-coin boards. InitMainUI binds one instance and runs Init, which looks up every widget by
 * child path and hooks button and toggle callbacks; Start then subscribes to game events and fills
 * the UI from the saved PlayerData. Play runs from StartGame to the GameOverEvent handler, which
 * fills the result board, advances the level and saves, and then goes on to an ad revive, the next
 * level or EndGameEvent. Coin changes pass through UpdateCoin, which also refreshes the upgrade
 * panel so its price and button follow the balance. Static wrappers let other code drive the
 * health bar and video notice through the single instance.
 */
using UnityEngine;
using Game;
using System.Collections.Generic;

public class MainUI : MonoBehaviour
{
    #region Config Const Define
    /// <summary>
    /// Prop names serve both as child names of the bottom panel's toggles and as switch keys;
    /// OnUpLevelToggleChanged passes the toggle's GameObject name on as the property name, so a
    /// child and its constant must keep the same name.
    /// </summary>
    private const string cfg_Prop1Name = "Damage";
    private const string cfg_Prop2Name = "Speed";
    private const string cfg_Prop3Name = "Blast";
    private const string cfg_Prop4Name = "Coin";
    private const string cfg_Prop5Name = "Offline";

    /// <summary>
    /// Sprite names UpdateMultiWeaponBtn puts on the multi-weapon button icon: the shop one outside
    /// a fight, the multi-bullet one during it.
    /// </summary>
    private const string cfg_WeaponSpriteName = "Shop";
    private const string cfg_MultiWeaponSpriteName = "MultiBullet";

    
    #endregion

    #region UI Button
    private UILabel m_PlayerCoin;
    private UILabel m_Level;
    private UILabel m_StageLabel;
    private UILabel m_PowerLabel;
    private UILabel m_PowerContentLabel;
    private UILabel m_UpLevelMoneyLabel;

    private UILabel m_UnitTitle;
    private UILabel m_BoardCoin;
    private UILabel m_BoardItem;

    private UIButton m_StartBtn;
    private UIButton m_UpLevelBtn;
    private UIButton m_ChangeWeaponBtn;
    private UIButton m_ExitBtnOK;
    private UIButton m_ExitBtnCancel;
    private UIButton m_UnitWeaponBtn;
    private UIButton m_UnitVedioBtn;
    private UIButton m_OfflineOkBtn;
    private UIButton m_OfflineVedioBtn;
    private UIButton m_VideoOkBtn;
    private UIButton m_VideoCancelBtn;
    private UIButton m_MultiWeaponBtn;
    private UIButton m_SettingBtn;
    private UIButton m_UnitWinVideoBtn;
    private UIButton m_UnitWinNextBtn;
    private UIButton m_UnitWinHomeBtn;
    private UIButton m_UnitLoseVideoBtn;
    private UIButton m_UnitLoseHomeBtn;

    private UIToggle m_DamageToggle;
    private UIToggle m_SpeedToggle;
    private UIToggle m_BlastToggle;
    private UIToggle m_OfflineToggle;
    private UIToggle m_VoiceToggle;
    private UIToggle m_ShakeToggle;

    #endregion

    #region UI Obj
    private GameObject m_Top;
    private GameObject m_Middle;
    private GameObject m_Bottom;
    private GameObject m_FightShow;
    private GameObject m_Unit;
    private GameObject m_ExitBoard;
    private GameObject m_OfflineBoard;
    private GameObject m_VideoBoard;
    private GameObject m_VideoNoticePanel;

    private GameObject m_CoinTop;

    private GameObject m_UnitWin;
    private GameObject m_UnitLose;

    private GameObject m_UIWeapon;
    private Transform m_UIWeaponTrans;

    /// <summary>
    /// Player save data, read from ServerDataSystem once when the component is created; levels,
    /// coins and settings are read and written through it and saved with SaveToLocal.
    /// </summary>
    private PlayerData m_Data = ServerDataSystem.GetInstance().PlayerLocalData;

    private string cfg_szBold = string.Empty;
    private UISprite m_PropIcon;

    private string szCurPropName = string.Empty;

    private TweenScale m_SettingScale;

    /// <summary>
    /// Price of the next level of the selected property, set by SetUpLevelCost and checked against
    /// the coin balance in UpLevel.
    /// </summary>
    private decimal CurPropCost = 0;

	/// <summary>
	/// True from StartGame or an ad revive until OnGameOver; while true, OnSelectWeapon changes the
	/// current weapon ID without rebuilding the menu's weapon model.
	/// </summary>
	private bool m_bGameStart = false;
    /// <summary>
    /// Type of the model now held in m_UIWeapon, kept because ResourceMgr.DestroyObj takes it when
    /// the model is replaced.
    /// </summary>
    private ObjType m_eCurWeaponType = ObjType.Invail;
	private ShopUI m_Shop =  null;
	private UISlider m_BloodBar = null;
    private UISlider m_BloodBarTween = null;

    /// <summary>
    /// Whether the settings panel is expanded, so onSettingBtn knows which way to play the scale
    /// tween.
    /// </summary>
    private bool m_bSettingOpen = false;	

    private List<WeaponUIItem> m_WeaponUIList = new List<WeaponUIItem>();

    /// <summary>
    /// Sprite names SetBtnEnable puts on the upgrade button's normal state.
    /// </summary>
    private string btnEnableSprite = "LevelUp";
    private string btnDisableSprite = "InvailLevelUp";
    private Color winColor = Color.white;
    /// <summary>
    /// Light grey (217 of 255 per channel) for the result title after a loss; a win uses white.
    /// </summary>
    private Color loseColor = new Color(217f / 255f, 217f / 255f, 217f / 255f);

    #endregion

    #region Singleton
    /// <summary>
    /// 单例
    /// </summary>
    /// <returns></returns>
    public static MainUI GetInstance()
    {
        return g_Instance;
    }

    private static MainUI g_Instance = null;

    /// <summary>
    /// Binds the singleton to the MainUI on the first UIRoot if none is bound yet, then runs Init;
    /// Init runs on each call, not only the first.
    /// </summary>
    public static void InitMainUI()
    {
        if (g_Instance == null)
        {
            g_Instance = UIRoot.list[0].GetComponent<MainUI>();
        }
        g_Instance.Init();
    }

    void Awake()
    {
        // A MainUI that wakes after the singleton is bound deactivates itself, so only the bound
        // instance stays active.
        if (g_Instance != null)
        {
            gameObject.SetActive(false);
            return;
        }
    }

    #endregion

    /// <summary>
    /// 场景加载完成
    /// </summary>
    public void Init()
    {
        // Keeps the whole UI hierarchy alive across scene loads; OnLevelWasLoaded then switches
        // panels to suit the loaded scene.
        DontDestroyOnLoad(gameObject);

        // Each lookup below uses a fixed child path and reads .gameObject or GetComponent from the
        // result at once, so a missing path throws here rather than later.
        m_Top = transform.Find("Top").gameObject;
        m_Middle = transform.Find("Middle").gameObject;
        m_Bottom = transform.Find("Bottom/Bottom").gameObject;
        m_FightShow = transform.Find("FightShow").gameObject;
        m_Unit = transform.Find("Unit").gameObject;
        m_UnitWin = m_Unit.transform.Find("Win").gameObject;
        m_UnitLose = m_Unit.transform.Find("Lose").gameObject;
        m_ExitBoard = transform.Find("MsgExitBoard").gameObject;
        m_OfflineBoard = transform.Find("MsgOffline").gameObject;
        m_VideoBoard = transform.Find("VideoBoard").gameObject;
        m_VideoNoticePanel = transform.Find("VideoNotice").gameObject;

        m_CoinTop = transform.Find("CoinBottom").gameObject;

		m_PlayerCoin = m_CoinTop.transform.Find("CoinText").GetComponent<UILabel>();
		// UnitTitle
		m_UnitTitle = transform.Find("Unit/Win/Title").GetComponent<UILabel>();


        m_Level = transform.Find("Top/Level").GetComponent<UILabel>();
		m_StageLabel = transform.Find("FightShow/Notice").GetComponent<UILabel>();
        m_PowerLabel = m_Bottom.transform.Find("PropText").GetComponent<UILabel>();
        m_PowerContentLabel = m_Bottom.transform.Find("PropContent").GetComponent<UILabel>();
        m_UpLevelMoneyLabel = m_Bottom.transform.Find("UpLevelBtn/Money").GetComponent<UILabel>();


        m_BoardCoin = transform.Find("Unit/GetCoin").GetComponent<UILabel>();
        m_BoardItem = transform.Find("Unit/GetItem").GetComponent<UILabel>();

        m_StartBtn = transform.Find("Middle/StartGame").GetComponent<UIButton>();
        m_UpLevelBtn = m_Bottom.transform.Find("UpLevelBtn").GetComponent<UIButton>();
        m_ChangeWeaponBtn = transform.Find("Bottom/ChangeWeapon").GetComponent<UIButton>();
        m_MultiWeaponBtn = transform.Find("Bottom/MultiWeapon").GetComponent<UIButton>();
        m_ExitBtnOK = transform.Find("MsgExitBoard/BtnOK").GetComponent<UIButton>();
        m_ExitBtnCancel = transform.Find("MsgExitBoard/BtnCancel").GetComponent<UIButton>();
        m_UnitWeaponBtn = transform.Find("Unit/GetWeaponBtn").GetComponent<UIButton>();
        m_UnitVedioBtn = transform.Find("Unit/VedioBtn").GetComponent<UIButton>();
        m_OfflineOkBtn = transform.Find("MsgOffline/Bottom/BtnOK").GetComponent<UIButton>();
        m_OfflineVedioBtn = transform.Find("MsgOffline/Bottom/BtnVedio").GetComponent<UIButton>();
        m_VideoOkBtn = transform.Find("VideoBoard/BtnOK").GetComponent<UIButton>();
        m_VideoCancelBtn = transform.Find("VideoBoard/BtnCancel").GetComponent<UIButton>();

        m_UnitWinVideoBtn = m_UnitWin.transform.Find("Video").GetComponent<UIButton>();
        m_UnitWinNextBtn = m_UnitWin.transform.Find("Next").GetComponent<UIButton>();
        // The win Home button is found at the root, not under Unit/Win, so SetUnit and the win and
        // video handlers show and hide it on its own.
        m_UnitWinHomeBtn = transform.Find("Home").GetComponent<UIButton>();
        m_UnitLoseVideoBtn = m_UnitLose.transform.Find("Video").GetComponent<UIButton>();
        m_UnitLoseHomeBtn = m_UnitLose.transform.Find("Home").GetComponent<UIButton>();

        m_SettingBtn = transform.Find("Setting").GetComponent<UIButton>();
        m_SettingScale = m_SettingBtn.transform.Find("Container").GetComponent<TweenScale>();

        m_DamageToggle = m_Bottom.transform.Find(cfg_Prop1Name).GetComponent<UIToggle>();
        m_SpeedToggle = m_Bottom.transform.Find(cfg_Prop2Name).GetComponent<UIToggle>();
        m_BlastToggle = m_Bottom.transform.Find(cfg_Prop3Name).GetComponent<UIToggle>();
        // The fourth toggle is "Offline" (cfg_Prop5Name); there is no "Coin" toggle, so coin-scale
        // upgrades are never selectable from this screen.
        m_OfflineToggle = m_Bottom.transform.Find(cfg_Prop5Name).GetComponent<UIToggle>();

        m_VoiceToggle = m_SettingScale.transform.Find("Voice").GetComponent<UIToggle>();
        m_ShakeToggle = m_SettingScale.transform.Find("Shake").GetComponent<UIToggle>();

		m_BloodBar = transform.Find("BloodUIRoot/Blood").GetComponent<UISlider>();
        m_BloodBarTween = transform.Find("BloodUIRoot/BloodTween").GetComponent<UISlider>();
        // Clicks and toggle changes are wired here; game events are wired separately in AddEvent,
        // called from Start.
        m_StartBtn.onClick.Add(new EventDelegate(this.StartGame));
        m_UpLevelBtn.onClick.Add(new EventDelegate(this.UpLevel));

        // All four upgrade toggles share one handler, which finds the sender through
        // UIToggle.current.
        m_DamageToggle.onChange.Add(new EventDelegate(this.OnUpLevelToggleChanged));
        m_SpeedToggle.onChange.Add(new EventDelegate(this.OnUpLevelToggleChanged));
        m_BlastToggle.onChange.Add(new EventDelegate(this.OnUpLevelToggleChanged));
        m_OfflineToggle.onChange.Add(new EventDelegate(this.OnUpLevelToggleChanged));
        m_ChangeWeaponBtn.onClick.Add(new EventDelegate(this.OnChangeWeaponBtn));
        m_UnitWeaponBtn.onClick.Add(new EventDelegate(this.OnUnitClick));
        m_MultiWeaponBtn.onClick.Add(new EventDelegate(this.OnMultiWeaponBtn));

        m_UnitVedioBtn.onClick.Add(new EventDelegate(this.OnUnitVedioBtnClick));
        m_ExitBtnOK.onClick.Add(new EventDelegate(this.OnExitClick));
        m_ExitBtnCancel.onClick.Add(new EventDelegate(this.OnCancelExitClick));

        m_OfflineOkBtn.onClick.Add(new EventDelegate(this.OnOfflineOKBtn));
        m_OfflineVedioBtn.onClick.Add(new EventDelegate(this.OnOfflineVedioBtn));

        m_VideoOkBtn.onClick.Add(new EventDelegate(this.onVideoOk));
        m_VideoCancelBtn.onClick.Add(new EventDelegate(this.onVideoCancel));

        m_SettingBtn.onClick.Add(new EventDelegate(this.onSettingBtn));
        m_VoiceToggle.onChange.Add(new EventDelegate(this.onVoiceToggle));
        m_ShakeToggle.onChange.Add(new EventDelegate(this.onShakeToggle));

        //点击领取奖品
        m_UnitWinVideoBtn.onClick.Add(new EventDelegate(this.OnUnitVedioBtnClick));
        // The win and lose video buttons share OnUnitVedioBtnClick, which branches on isPassLevel;
        // both Home buttons end the game through OnUnitClick.
        m_UnitWinHomeBtn.onClick.Add(new EventDelegate(this.OnUnitClick));
        m_UnitWinNextBtn.onClick.Add(new EventDelegate(this.onNextClick));
        m_UnitLoseVideoBtn.onClick.Add(new EventDelegate(this.OnUnitVedioBtnClick));
        m_UnitLoseHomeBtn.onClick.Add(new EventDelegate(this.OnUnitClick));

        m_PropIcon = m_Bottom.transform.Find("PropIcon").GetComponent<UISprite>();

        // Fight, result, exit and video panels start hidden; the offline board is not touched
        // here, and SetOfflineUI opens it when a reward is due.
        m_FightShow.SetActive(false);
        m_Unit.SetActive(false);
        m_ExitBoard.SetActive(false);
        m_VideoBoard.SetActive(false);
        m_VideoNoticePanel.SetActive(false);

        // The shop starts hidden and OnChangeWeaponBtn opens it.
        m_Shop = transform.Find("ShopUI").GetComponent<ShopUI>();
        m_Shop.gameObject.SetActive(false);
        m_Shop.Init();
    }

    void Start()
    {
		// Start relies on Init having already assigned every widget reference, since InitUI writes
		// to them; InitMainUI therefore has to run before this component's first frame.
		AddEvent();
        InitUI();
        InitWeaponSelectList();
        LoadUICache();
    }

    void OnDestroy()
    {
        DelEvent();
    }

    private void StartGame()
    {
        m_bGameStart = true;
        EnableBottom(false);
        EnableTop(false);
        EnableMiddle(false);
        EnableUIWeapon(false);
        EnableUnit(false);
        // Hides the menu panels and starts the level after the last one passed; e.g. with
        // CurPassLevel 4 the rules start level 5.
        GameLogicSystem.GetInstance().Rules.StartGame(m_Data.CurPassLevel + 1);
    }

	void Update()
	{
        // GetKey is true on every frame the key is held, so the exit board is requested again each
        // frame; EnableExitBoard ignores the repeats.
        if (Input.GetKey(KeyCode.Escape))  
        {  
			OnExitBtn();
        }
        // Runs every frame, in or out of a fight, so the trailing health bar keeps catching up
        // with the real one.
        SimulateTweenBar();
	}

    private void AddEvent()
    {
        // DelEvent removes these with the same names, type arguments and handlers, so the two
        // lists have to change together.
        EventManager.Add<bool, decimal, List<int>, Dictionary<int,int>>("GameOverEvent", OnGameOver);
        EventManager.Add<WeaponDesc>("WeaponSelectEvent", OnSelectWeapon);
        EventManager.Add<int>("StageChangeEvent", OnStageChanged);
		EventManager.Add<int>("LockWeaponEvent", LockWeapon);
        EventManager.Add("OneShootFinishEvent", onOneShootFinish);
    }

    private void DelEvent()
    {
        EventManager.Remove<bool, decimal, List<int>, Dictionary<int, int>>("GameOverEvent", OnGameOver);
        EventManager.Remove<WeaponDesc>("WeaponSelectEvent", OnSelectWeapon);
        EventManager.Remove<int>("StageChangeEvent", OnStageChanged);
		EventManager.Remove<int>("LockWeaponEvent", LockWeapon);
        EventManager.Remove("OneShootFinishEvent", onOneShootFinish);
    }


    /// <summary>
    /// 提升
    /// </summary>
    private void UpLevel()
    {
        // When affordable: pay, raise the selected property one level, then UpdateCoin, which also
        // reloads the upgrade panel so label, price and button show the new level before the save.
        // When not, the free-coin video board opens instead.
        if (m_Data.Coin >= CurPropCost)
        {
            m_Data.Coin -= CurPropCost;
            AddPlayerDataProp(szCurPropName, 1);
            UpdateCoin();
            m_Data.SaveToLocal();
            SoundMgr.GetInstance().Play2DSound(AudioType.LevelUp);
        }
        else
        {
            EnableVideoBoard(true);
        }
    }

    /// <summary>
    /// 选中提升类型
    /// </summary>
    private void OnUpLevelToggleChanged()
    {
        // A toggle turning off is ignored, so only the newly checked toggle changes the panel; its
        // GameObject name is one of the prop constants and becomes the selected property.
        if (UIToggle.current.value)
        {
            UpdateProInfo(UIToggle.current.gameObject.name);
        }
    }

    /// <summary>
    /// Outcome and coin reward of the last game, stored by SetUnit so the result board's video
    /// callback knows whether to revive or to double.
    /// </summary>
    private bool isPassLevel = false;
    private decimal RewardCoin = 0;

    private void OnGameOver(bool PassLevel, decimal GetCoin, List<int> WeaponIDList, Dictionary<int,int> Items)
    {
        m_bGameStart = false;
        // SetUnit runs before the level advances below, so the result title names the level just
        // played.
        SetUnit(PassLevel, GetCoin, WeaponIDList, Items);
        EnableUnit(true);
        EnableBlood(false);

        // Stamps the current time as the start of offline time, so the next offline reward counts
        // from the end of this game.
        UpdateOfflineData();
        
		ServerDataSystem serverData = ServerDataSystem.GetInstance();
        // A pass advances the saved level by one unless the cap is reached; e.g. passing with
        // CurPassLevel() at 4 stores 5.
        if (PassLevel && !serverData.isLevelUpToLimit())
        {
			serverData.PassLevel (serverData.CurPassLevel () + 1, false);
        }

		// Weapons are unlocked without a save each, and the single SaveToLocal call below follows
		// both the level change and the unlocks.
		UnlockWeapon (WeaponIDList, false);
		serverData.SaveToLocal();
    }

    private void OnStageChanged(int CurStage)
    {
        SetStage(CurStage);
    }

    /// <summary>
    /// 显示商店
    /// </summary>
    private void OnChangeWeaponBtn()
    {
        m_Shop.gameObject.SetActive(true);
    }

    private void OnMultiWeaponBtn()
    {
		// During a fight a completed rewarded video re-selects the current weapon with three
		// bullets per shot through WeaponSelectEvent; outside a fight the button just opens the
		// shop.
		if (GameLogicSystem.GetInstance().IsEnterGame) 
		{
            ThirdPartAdvertisement.PlayVideo(AdvertiseType.multiweapon, (result) =>
            {
                if (result)
                {
                    WeaponDesc WeaponToShoot = Game.TableMgr.GetInstance().GetWeaponDesc(m_Data.CurWeaponID);
                    WeaponToShoot.OnceShootBulletNum = 3;
                    EventManager.Trigger("WeaponSelectEvent", WeaponToShoot);
                }
            });
        }
        else
        {
            OnChangeWeaponBtn();
        }
    }

    private void OnSelectWeapon(WeaponDesc desc)
    {
        // Handles WeaponSelectEvent from any sender, OnMultiWeaponBtn included: the weapon ID is
        // always made current, but the menu model is rebuilt only outside a fight.
        ServerDataSystem.GetInstance().ChangeCurWeapon(desc.ID);
        if (!m_bGameStart)
        {
            InitUIWeapon();
        }
    }

    private void OnUnitClick()
    {
        // Closes the result board and fight panel, refreshes the coin label and panel, then raises
        // EndGameEvent for the return from the fight.
        EnableUnit(false);
        m_UnitWinHomeBtn.gameObject.SetActive(false);
        EnableFightShow(false);
        UpdateCoin();
        EventManager.Trigger("EndGameEvent");
    }

    void OnLevelWasLoaded(int level)
    {
        // Scene 1 loaded through the loading screen (isLoadingFightScene) rebuilds and shows the
        // menu and hides the multi-weapon button; scene 1 otherwise only reports EnterGame. Any
        // scene other than 0 and 1 shows the fight panel and the multi-weapon button, and scene 0
        // changes nothing.
        if (level == 1)
        {
            if (UILoading.isLoadingFightScene)
            {
                InitUI();
                EnableBottom(true);
                EnableTop(true);
                EnableMiddle(true);
                EnableUIWeapon(true);
                EnableMultiBtn(false);
            }
            else
            {
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.EnterGame);
            }
        }
        else if(level != 0)
        {
            EnableFightShow(true);
            EnableMultiBtn(true);
        }   
    }

    /// <summary>
    /// 观看广告
    /// </summary>
    private void OnUnitVedioBtnClick()
    {
        // The ad type follows the last result: doublecoin after a win, revivereward after a loss.
        // A completed loss video resumes the fight through ContinueGameEvent and marks the game
        // started again; a completed win video shows twice RewardCoin and passes RewardCoin to
        // AddCoin, e.g. a reward of 150 shows 300 and adds 150. The win video button is then
        // hidden, so the bonus can be claimed once per result.
        ThirdPartAdvertisement.PlayVideo(isPassLevel ? AdvertiseType.doublecoin : AdvertiseType.revivereward, (finish) =>
        {
            if (finish)
            {
                if (!isPassLevel)
                {
                    EventManager.Trigger("ContinueGameEvent");
                    EnableBlood(false);
                    EnableUnit(false);
                    m_UnitWinHomeBtn.gameObject.SetActive(false);
                    m_bGameStart = true;
                }
                else
                {
                    m_BoardCoin.text = "[b]" + (RewardCoin * 2).ToString();
                    UISprite Icon = m_BoardCoin.transform.Find("Icon").GetComponent<UISprite>();
                    // Moves the coin icon to sit just left of the doubled text, as SetUnit does
                    // for the first value.
                    Icon.transform.localPosition = Vector3.zero - new Vector3(m_BoardCoin.width * 0.5f + 10, 0);
                    ServerDataSystem.GetInstance().AddCoin(RewardCoin);
                    SoundMgr.GetInstance().Play2DSound(AudioType.Reward);
                    m_UnitWinVideoBtn.gameObject.SetActive(false);
                }
            }
        });
    }

	/// <summary>
	/// 退出
	/// </summary>
	private void OnExitBtn()
	{
		EnableExitBoard (true);
	}

	private void OnExitClick()
	{
		Application.Quit ();
	}

	private void OnCancelExitClick()
	{
		EnableExitBoard (false);
	}

    private void OnOfflineOKBtn()
    {
        // Credits the plain offline amount cached by SetOfflineUI, then clears it so a second
        // credit would add nothing.
        m_OfflineBoard.SetActive(false);
        ServerDataSystem.GetInstance().AddCoin(m_nCurOfflineCoin);
        SoundMgr.GetInstance().Play2DSound(AudioType.Reward);
        UpdateCoin();
        m_nCurOfflineCoin = 0;
    }

    private decimal m_nCurOfflineCoin = 0;

    private void OnOfflineVedioBtn()
    {
        // Credits twice the cached offline amount, and only if the video completes; otherwise the
        // board stays open.
        ThirdPartAdvertisement.PlayVideo(AdvertiseType.offlinereward, (result) =>
        {
            if (result)
            {
                m_OfflineBoard.SetActive(false);
                ServerDataSystem.GetInstance().AddCoin(m_nCurOfflineCoin * 2);
                SoundMgr.GetInstance().Play2DSound(AudioType.Reward);
                UpdateCoin();
                m_nCurOfflineCoin = 0;
            }
        });
    }

    private void onVideoOk()
    {
        // Free-coin video from the board UpLevel opens when coins fall short; on completion the
        // board closes and Config.nShareCoin is added.
        ThirdPartAdvertisement.PlayVideo(AdvertiseType.freecoin, (result) =>
        {
            if (result)
            {
                onVideoCancel();
                ServerDataSystem.GetInstance().AddCoin(ServerDataSystem.GetInstance().Config.nShareCoin);
                SoundMgr.GetInstance().Play2DSound(AudioType.Reward);
                UpdateCoin();
            }
        });
    }

    private void onVideoCancel()
    {
        EnableVideoBoard(false);
    }

    private void onSettingBtn()
    {
        // Alternates between expanding and collapsing the settings container; the flag is flipped
        // after the tween starts.
        if (!m_bSettingOpen)
        {
            m_SettingScale.PlayForward();
        }
        else
        {
            m_SettingScale.PlayReverse();
        }
        m_bSettingOpen = !m_bSettingOpen;
    }

    private void onVoiceToggle()
    {
        // The toggle reads inverted: checked means sound off, matching InitSetting, which sets its
        // value to !VoiceOpen.
        m_Data.VoiceOpen = !UIToggle.current.value;
        m_Data.SaveToLocal();
    }

    private void onShakeToggle()
    {
        // Inverted in the same way as the voice toggle: checked means shake off.
        m_Data.ShakeOpen = !UIToggle.current.value;
        m_Data.SaveToLocal();
    }

    /// <summary>
    /// 击破敌人时，进度条显示
    /// </summary>
    private void onOneShootFinish()
    {
        // Plays a short notice (0.15 and 1 passed as given) each time OneShootFinishEvent fires.
        UIPlayShootNotice.Play(0.15f, 1f);
    }

    private void onNextClick()
    {
        // Starts a game from the win board with whatever level is saved at that moment, then hides
        // the win Home button.
        StartGame();
        m_UnitWinHomeBtn.gameObject.SetActive(false);
    }

    #region Private Function

	private void InitUI()
	{
		// Fills the menu from save data: level title, coin label (which also fills the upgrade
		// panel), weapon anchor and model, the offline check and settings. It runs from Start and
		// again whenever scene 1 loads through the loading screen.
		SetLevel(m_Data.CurPassLevel + 1);
        UpdateCoin();
        InitUIWeaponPos();
        InitUIWeapon();
        CalcOfflineCoin();
        InitSetting();
	}

	/// <summary>
	/// 设置关卡
	/// </summary>
	private void SetStage(int Stage)
	{
        // Joins level and stage with a dash; e.g. CurPassLevel 4 and stage 2 give "5-2" inside the
        // UI_LevelTitle format.
        m_StageLabel.text = string.Format(Localization.Get("UI_LevelTitle"), (m_Data.CurPassLevel + 1) + "-" + Stage);
	}

	/// <summary>
	/// 更新游戏货币
	/// </summary>
	private void UpdateCoin()
	{
        m_PlayerCoin.text = cfg_szBold + GameTool.FormatCoin(m_Data.Coin);

        // 当金币更新时，也需要更新各种属性最低金币
        UpdateProInfo();
	}

    /// <summary>
    /// 显示等级
    /// </summary>
    private void SetLevel(int Level)
    {
        m_Level.text = string.Format(Localization.Get("UI_LevelTitle"), Level);
    }

	// 底部属性
    private void SetUpLevelCost(decimal coin, int level)
    {
        CurPropCost = coin;
        // At or above Config.nUpLimit the price shows ∞ and the button is disabled; below it the
        // formatted price shows and the button is enabled. E.g. with a limit of 50, level 49 is
        // still buyable and level 50 is not. CurPropCost is stored in both cases.
        bool bIsLevelUpToLimit = level >= ServerDataSystem.GetInstance().Config.nUpLimit;
        if (bIsLevelUpToLimit)
        {
            m_UpLevelMoneyLabel.text = cfg_szBold + "∞";
        }
        else
        {
            m_UpLevelMoneyLabel.text = cfg_szBold + string.Format(Localization.Get("UI_LevelUpCost"), GameTool.FormatCoin(coin));
        }
        if (bIsLevelUpToLimit)
        {
            SetBtnEnable(m_UpLevelBtn, false);
            return;
        }
        SetBtnEnable(m_UpLevelBtn, true);
    }

    /// <summary>
    /// 更新属性
    /// </summary>
    private void UpdateProInfo(string PropName = "")
    {
        // An empty name reuses the stored selection and a non-empty one replaces it. Before any
        // toggle is chosen the stored name is empty, so the level falls back to 1, title,
        // description and icon come back empty and the cost is that of level 1.
        string szEditPropName = PropName;
        if (string.IsNullOrEmpty(szEditPropName))
        {
            szEditPropName = szCurPropName;
        }
        else
        {
            szCurPropName = PropName;
        }

        int Level = GetLevelByPowerName(szEditPropName);

        m_PowerLabel.text = cfg_szBold + GetBottomNotice(szEditPropName, Level);

        m_PowerContentLabel.text = cfg_szBold + GetBottomDesc(szEditPropName, Level);

        SetUpLevelCost(GetBottomCost(szEditPropName, Level), Level);

        m_PropIcon.spriteName = GetPropIcon(szEditPropName);
    }

    /// <summary>
    /// 显示关卡 本关卡 小兵、重兵预告
    /// </summary>
    /// <param name="enable"></param>
    private void EnableFightShow(bool enable)
    {
        // SetActive is called only when the state differs; each Enable helper below follows the
        // same pattern.
        if (m_FightShow.activeSelf != enable)
        {
            m_FightShow.SetActive(enable);
        }
    }

    /// <summary>
    /// 初始化武器选择列表
    /// </summary>
    private void InitWeaponSelectList()
    {
        m_Shop.InitItems();
    }

    private void InitUIWeaponPos()
    {
        // The anchor is a scene object; DontDestroyOnLoad keeps it, and the weapon model parented
        // to it, across scene loads.
        m_UIWeaponTrans = GameObject.Find("UIWeaponPos").transform;
        DontDestroyOnLoad(m_UIWeaponTrans);
    }

    private void InitSetting()
    {
        // Starts the settings container collapsed (Y scale 0) and resets the tween, so the first
        // click expands it.
        m_SettingScale.transform.localScale = new Vector3(1f, 0f, 1f);
        m_bSettingOpen = false;
        m_SettingScale.ResetToBeginning();
        m_VoiceToggle.value = !m_Data.VoiceOpen;
        m_ShakeToggle.value = !m_Data.ShakeOpen;
    }

	/// <summary>
	/// 更新血量显示
	/// </summary>
	private void SetBloodBar(float percent)
	{
        m_BloodBar.value = percent;
        // Sets the trailing bar's drain rate so the gap closes in about half a second; e.g.
        // trailing 0.8 and new value 0.5 give 0.6 per second. If the value rises, the rate goes
        // negative, but SimulateTweenBar snaps up in that case and never applies it.
        fBarMoveSpeed = ((m_BloodBarTween.value - m_BloodBar.value) / 0.5f);
	}

	private void _SetBloodPos(Vector3 vPos)
	{
        // Tween 和 实际的 bar 在同一位置
        var uiPos = GameLogicSystem.GetInstance().WorldToUIPos(vPos);

		// Both bars share one UI position, so the trailing bar shows behind the real one as a
		// fading strip.
		m_BloodBar.transform.localPosition = uiPos;
        m_BloodBarTween.transform.localPosition = uiPos;
	}
    
	public static void SetBlood(float percent)
	{
		// The static entry points go through GetInstance, so InitMainUI must have bound the
		// instance before other code calls them.
		GetInstance().SetBloodBar( percent);
	}

	public static void EnableBlood(bool enable)
	{
		GetInstance().EnableBloodBar( enable);
	}

	public static void SetBloodPos(Vector3 vPos)
	{
		GetInstance()._SetBloodPos(vPos);
	}

    public static void EnableVideoNotice(bool enable)
    {
        GetInstance()._EnableVideoNotice(enable);
    }

    private void EnableMultiBtn(bool enable)
    {
        if (m_MultiWeaponBtn.gameObject.activeSelf != enable)
        {
            m_MultiWeaponBtn.gameObject.SetActive(enable);
        }
    }

    private void EnableWeaponBtn(bool enable)
    {
        if (m_ChangeWeaponBtn.gameObject.activeSelf != enable)
        {
            m_ChangeWeaponBtn.gameObject.SetActive(enable);
        }
    }


    /// <summary>
    /// 设置UIButton可用
    /// </summary>
    private void SetBtnEnable(UIButton btn, bool enable)
    {
        btn.enabled = enable;
        if (enable)
        {
            btn.normalSprite = btnEnableSprite;
        }
        else
        {
            btn.normalSprite = btnDisableSprite;
        }
    }

    /// <summary>
    /// 初始化UIWeapon
    /// </summary>
    private void InitUIWeapon()
    {
        if (m_UIWeapon != null)
        {
            // The old model is destroyed with the type it was created with, then a new one is
            // built for the saved weapon ID, parented to the UIWeaponPos anchor and given its
            // position and facing.
            ResourceMgr.DestroyObj(m_eCurWeaponType, m_UIWeapon);
        }
        WeaponDesc desc = TableMgr.GetInstance().GetWeaponDesc(m_Data.CurWeaponID);
        m_UIWeapon = ResourceMgr.CreateUIWeapon(desc);
        if (m_UIWeapon != null)
        {
            m_UIWeapon.transform.parent = m_UIWeaponTrans;
            m_UIWeapon.transform.position = m_UIWeaponTrans.position;
            m_UIWeapon.transform.forward = m_UIWeaponTrans.forward;
            m_eCurWeaponType = desc.eType;
        }

        EnableUIWeapon(true);
    }

    private void EnableUIWeapon(bool enable)
    {
        if (m_UIWeapon.activeSelf != enable)
        {
            m_UIWeapon.SetActive(enable);
        }
    }

    /// <summary>
    /// 更新多发按钮显示状态
    /// </summary>
    private void UpdateMultiWeaponBtn(bool isInFight)
    {
        m_MultiWeaponBtn.transform.Find("Sprite").GetComponent<UISprite>().spriteName = isInFight ? cfg_MultiWeaponSpriteName : cfg_WeaponSpriteName;
    }

    /// <summary>
    /// The top group covers the level title, the coin bar and the settings button, which are shown
    /// and hidden together.
    /// </summary>
    private void EnableTop(bool enable)
    {
        if (m_Top.activeSelf != enable)
        {
            m_Top.SetActive(enable);
        }
        if (m_CoinTop.activeSelf != enable)
        {
            m_CoinTop.SetActive(enable);
        }
        if (m_SettingBtn.gameObject.activeSelf != enable)
        {
            m_SettingBtn.gameObject.SetActive(enable);
        }
    }

    private void EnableMiddle(bool enable)
    {
        if (m_Middle.activeSelf != enable)
        {
            m_Middle.SetActive(enable);
        }
    }

    private void EnableBottom(bool enable)
    {
        if (m_Bottom.activeSelf != enable)
        {
            m_Bottom.SetActive(enable);
        }
    }

    private void EnableUnit(bool enable)
    {
        if (m_Unit.activeSelf != enable)
        {
            m_Unit.SetActive(enable);
        }
    }

    private void EnableExitBoard(bool enable)
    {
        if (m_ExitBoard.activeSelf != enable)
        {
            m_ExitBoard.SetActive(enable);
        }
    }

    /// <summary>
    /// 显示或隐藏Blood
    /// </summary>
    private void EnableBloodBar(bool enable)
    {
        if (m_BloodBar.gameObject.activeSelf != enable)
        {
            m_BloodBar.gameObject.SetActive(enable);
        }
        if (m_BloodBarTween.gameObject.activeSelf != enable)
        {
            m_BloodBarTween.gameObject.SetActive(enable);
        }
    }

    private void EnableVideoBoard(bool enable)
    {
        if (m_VideoBoard.activeSelf != enable)
        {
            m_VideoBoard.SetActive(enable);
        }
    }

    private void _EnableVideoNotice(bool enable)
    {
        if (m_VideoNoticePanel.activeSelf != enable)
        {
            m_VideoNoticePanel.SetActive(enable);
        }
    }

    private int GetLevelByPowerName(string Name)
    {
        // Unknown or empty names keep the default of 1.
        int Ret = 1;
        switch (Name)
        {
            case cfg_Prop1Name:     // Damage
                Ret = m_Data.DamageLevel;
                break;
            case cfg_Prop2Name:     // Speed
                Ret = m_Data.SpeedLevel;
                break;
            case cfg_Prop3Name:     // Blast
                Ret = m_Data.BlastProbabilityScaleLevel;
                break;
            case cfg_Prop4Name:     // Coin
                Ret = m_Data.CoinScaleLevel;
                break;
            case cfg_Prop5Name:     // Offline
                Ret = m_Data.OfflineCoinScaleLevel;
                break;
        }
        return Ret;
    }

    private string GetBottomNotice(string Name, int level)
    {
        // Builds the title from the localized property name plus the level in UI_LevelNum; unknown
        // names give an empty string.
        string Ret = string.Empty;
        switch (Name)
        {
            case cfg_Prop1Name:     // Damage
                Ret = Localization.Get("UI_Damage") + string.Format(Localization.Get("UI_LevelNum"), level);
                break;
            case cfg_Prop2Name:     // Speed
                Ret = Localization.Get("UI_Speed") + string.Format(Localization.Get("UI_LevelNum"), level);
                break;
            case cfg_Prop3Name:     // Blast
                Ret = Localization.Get("UI_Blast") + string.Format(Localization.Get("UI_LevelNum"), level);
                break;
            case cfg_Prop4Name:     // Coin
                Ret = Localization.Get("UI_Coin") + string.Format(Localization.Get("UI_LevelNum"), level);
                break;
            case cfg_Prop5Name:     // Offline
                Ret = Localization.Get("UI_Offline") + string.Format(Localization.Get("UI_LevelNum"), level);
                break;
        }
        return Ret;
    }

    private string GetBottomDesc(string Name, int level)
    {
        string Ret = string.Empty;
        // Values come from the PowerDesc row for the given level, with ratios shown as percentages
        // to two decimals; e.g. Speed 0.125 gives "12.50%". The Coin case leaves the text empty.
        PowerDesc desc = TableMgr.GetInstance().GetPowerDesc(level);
        switch (Name)
        {
            case cfg_Prop1Name:     // Damage
                Ret = string.Format(Localization.Get("UI_AttackDesc"), GameTool.FormatCoin(desc.Damage, 0));
                break;
            case cfg_Prop2Name:     // Speed
                Ret = string.Format(Localization.Get("UI_SpeedDesc"), (desc.Speed * 100.0f).ToString("0.00") + "%");
                break;
            case cfg_Prop3Name:     // Blast
                Ret = string.Format(Localization.Get("UI_BlastProbability"), (desc.BlastProbability * 100.0f).ToString("0.00") + "%");
                break;
            case cfg_Prop4Name:     // Coin
                break;
            case cfg_Prop5Name:     // Offline
                Ret = string.Format(Localization.Get("UI_GetOfflineDesc"), (desc.OfflineCoin * 100.0f).ToString("0.00") + "%");
                break;
        }
        return Ret;
    }

    private decimal GetBottomCost(string Name, int level)
    {
        // The price comes from the level row alone, so every property at the same level costs the
        // same.
        PowerDesc desc = TableMgr.GetInstance().GetPowerDesc(level);
        return desc.Cost;
    }

    private string GetPropIcon(string Name)
    {
        string Ret = string.Empty;
        switch (Name)
        {
            case cfg_Prop1Name:     // Damage
                Ret = "PowerShadow";
                break;
            case cfg_Prop2Name:     // Speed
                Ret = "SpeedShadow";
                break;
            case cfg_Prop3Name:     // Blast
                Ret = "BlastShadow";
                break;
            case cfg_Prop4Name:     // Coin
                Ret = "CoinShadow";
                break;
            case cfg_Prop5Name:     // Offline
                Ret = "CoinShadow";
                break;
        }
        return Ret;
    }

    private void AddPlayerDataProp(string Name, int AddVal)
    {
        // Raises the named level and reports the matching analytics event; an unknown name changes
        // no level and reports Invail.
        switch (Name)
        {
            case cfg_Prop1Name:     // Damage
                m_Data.DamageLevel += AddVal;
                break;
            case cfg_Prop2Name:     // Speed
                m_Data.SpeedLevel += AddVal;
                break;
            case cfg_Prop3Name:     // Blast
                m_Data.BlastProbabilityScaleLevel += AddVal;
                break;
            case cfg_Prop4Name:     // Coin
                m_Data.CoinScaleLevel += AddVal;
                break;
            case cfg_Prop5Name:     // Offline
                m_Data.OfflineCoinScaleLevel += AddVal;
                break;
        }

        // 信息上报
        ThirdPartEventTool.UnitEvent(GetUnitType(Name));
    }

    private ThirdPartEventType GetUnitType(string Name)
    {
        // Coin and Offline both report OfflineUp.
        ThirdPartEventType eRet = ThirdPartEventType.Invail;
        switch (Name)
        {
            case cfg_Prop1Name:     // Damage
                eRet = ThirdPartEventType.PowerUp;
                break;
            case cfg_Prop2Name:     // Speed
                eRet = ThirdPartEventType.SpeedUp;
                break;
            case cfg_Prop3Name:     // Blast
                eRet = ThirdPartEventType.BlastUp;
                break;
            case cfg_Prop4Name:     // Coin
                eRet = ThirdPartEventType.OfflineUp;
                break;
            case cfg_Prop5Name:     // Offline
                eRet = ThirdPartEventType.OfflineUp;
                break;
        }
        return eRet;
    }

    /// <summary>
    /// 设置结算页面
    /// </summary>
    /// <param name="PassLevel"></param>
    /// <param name="GetCoin"></param>
    /// <param name="WeaponIDList"></param>
    /// <param name="Items"></param>
    private void SetUnit(bool PassLevel, decimal GetCoin, List<int> WeaponIDList, Dictionary<int, int> Items)
    {
        // Stored for OnUnitVedioBtnClick, which runs later if the player picks a video on this
        // board.
        isPassLevel = PassLevel;
        RewardCoin = GetCoin;
        // Read before OnGameOver advances the level, so this is the level just played.
        int Level = m_Data.CurPassLevel + 1;
        string MsgType = PassLevel ? Localization.Get("UI_Win") : Localization.Get("UI_Fail");
        m_UnitTitle.text = string.Format(Localization.Get("UI_LevelTitleTrim"), Level) + " "+ MsgType;
        m_UnitTitle.color = PassLevel ? winColor : loseColor;

        // 金币显示
        if (GetCoin > 0)
        {
            // A zero or negative reward hides the coin label.
            if (!m_BoardCoin.gameObject.activeSelf)
            {
                m_BoardCoin.gameObject.SetActive(true);
            }
            m_BoardCoin.text = "[b]" + GetCoin.ToString();
            UISprite Icon = m_BoardCoin.transform.Find("Icon").GetComponent<UISprite>();
            // Places the coin icon left of the label's centre by half its width plus 10, just
            // before the text; e.g. a 120-wide label puts it at x = -70.
            Icon.transform.localPosition = Vector3.zero - new Vector3(m_BoardCoin.width * 0.5f + 10, 0);
        }
        else
        {
            if (m_BoardCoin.gameObject.activeSelf)
            {
                m_BoardCoin.gameObject.SetActive(false);
            }
        }
        
		// 武器显示
		m_UnitWeaponBtn.gameObject.SetActive(false);
		// The weapon button itself stays hidden, but its children are still filled: a reward
		// weapon's name and icon, or the confirm label when none was won.
		GameObject GetWeapon = m_UnitWeaponBtn.transform.Find("GetWeapon").gameObject;
		GameObject ComfirmLabel = m_UnitWeaponBtn.transform.Find("ComfirmLabel").gameObject;
		if (WeaponIDList != null && WeaponIDList.Count > 0)
		{
            if (!GetWeapon.activeSelf)
            {
                GetWeapon.SetActive(true);
            }
            if (ComfirmLabel.activeSelf)
            {
                ComfirmLabel.SetActive(false);
            }
            // Only the first weapon in the list is shown; a Special-group weapon also becomes the
            // current weapon at once.
            WeaponDesc desc = TableMgr.GetInstance().GetWeaponDesc(WeaponIDList[0]);
            GetWeapon.transform.Find("WeaponName").GetComponent<UILabel>().text = desc.Name;
            GetWeapon.transform.Find("Sprite").GetComponent<UISprite>().spriteName = desc.szIconName;
            if (desc.eGroup == WeaponGroup.Special)
            {
                m_Data.CurWeaponID = desc.ID;
            }
		}
		else
		{
            if (GetWeapon.activeSelf)
            {
                GetWeapon.SetActive(false);
            }
            if (!ComfirmLabel.activeSelf)
            {
                ComfirmLabel.SetActive(true);
            }
        }

        // Win and lose sections are exclusive; the win video button is shown again for every
        // result, undoing the hide after an earlier double claim.
        m_UnitWin.SetActive(PassLevel);
        m_UnitWinHomeBtn.gameObject.SetActive(PassLevel);
        m_UnitLose.SetActive(!PassLevel);
        m_UnitVedioBtn.gameObject.SetActive(false);
        string NoticeName = PassLevel ? "UI_Video_Double" : "UI_ReviveByWatchVedio";

        m_UnitVedioBtn.transform.Find("NoticeDouble").gameObject.SetActive(PassLevel);
        m_UnitWinVideoBtn.gameObject.SetActive(true);
        m_UnitVedioBtn.transform.Find("NoticeRevive").gameObject.SetActive(!PassLevel);
        
        if(m_BoardItem.gameObject.activeSelf)
		{
			m_BoardItem.gameObject.SetActive (false);
		}
    }

    private void SetOfflineUI()
    {
        // The amount is cached so the OK and video handlers credit what the board shows; the price
        // labels under both buttons are children named Coin (cfg_Prop4Name), the video one showing
        // double.
        m_nCurOfflineCoin = ServerDataSystem.GetInstance().CurOfflineCoin();
        m_OfflineOkBtn.transform.Find(cfg_Prop4Name).GetComponent<UILabel>().text = "$ " + GameTool.FormatCoin(m_nCurOfflineCoin);
        m_OfflineVedioBtn.transform.Find(cfg_Prop4Name).GetComponent<UILabel>().text = "$ " + GameTool.FormatCoin(m_nCurOfflineCoin * 2);
        m_OfflineBoard.transform.Find("Bottom/Coin").GetComponent<UILabel>().text = "$ " + GameTool.FormatCoin(m_nCurOfflineCoin);
        m_OfflineBoard.SetActive(true);
    }

    private void LoadUICache()
    {
        ResourceMgr.InitUIPrefab(1);
    }
    private void UpdateOfflineData()
    {
		// Records the current time as the start of offline time used by CalcOfflineTime.
		ServerDataSystem.GetInstance ().PlayerLocalData.OfflineData = System.DateTime.Now;
    }

    private void CalcOfflineCoin()
    {
        System.TimeSpan timer = ServerDataSystem.GetInstance().CalcOfflineTime();
        // A reward needs at least 10 minutes away; the time is stamped again either way, so a
        // shorter absence does not carry over to the next check.
        if (timer.TotalMinutes >= 10)
        {
            SetOfflineUI();
        }
        UpdateOfflineData();
    }

	private void LockWeapon( int WeaponID )
	{
        // Handles LockWeaponEvent by locking the weapon both in the shop list and in the saved
        // data.
        m_Shop.LockWeapon( WeaponID);
        ServerDataSystem.GetInstance().LockWeapon(WeaponID);
	}

	private void UnlockWeapon( List<int> WeaponIDList , bool SaveToLocal)
	{
		// A null or empty list does nothing, not even the save.
		if (WeaponIDList != null && WeaponIDList.Count > 0) 
		{
			foreach (var id in WeaponIDList) 
            {
                m_Shop.UnlockWeapon( id);
				ServerDataSystem.GetInstance ().UnlockWeapon( id , false);
			}
            if (SaveToLocal)
            {
                ServerDataSystem.GetInstance().SaveToLocal();
            }
		}
	}

    /// <summary>
    /// Drain rate in bar units per second; every SetBloodBar call sets it again.
    /// </summary>
    float fBarMoveSpeed = 0.05f;

    /// <summary>
    /// Moves the trailing health bar toward the real one each frame. A rise snaps it up at once,
    /// and a drop drains it at fBarMoveSpeed per second.
    /// </summary>
    private void SimulateTweenBar()
    {
        // A frame's drain can step below the real bar; the next frame's first branch then snaps it
        // back up to match.
        if (m_BloodBarTween.value < m_BloodBar.value)
        {
            m_BloodBarTween.value = m_BloodBar.value;
        }
        else if (m_BloodBarTween.value > m_BloodBar.value)
        {
            m_BloodBarTween.value -= fBarMoveSpeed * Time.deltaTime;
        }
    }
    #endregion
}
