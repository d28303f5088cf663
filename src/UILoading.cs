/*
 * Drives the loading screen in two modes chosen by g_CurLoadFightSceneName. When it is empty, the
 * screen initializes the game systems and then, over successive frames, loads tables, config,
 * player data, sound and resource caches before loading "Main". When a name has been set through
 * LoadScene, it goes straight to loading that scene. The coroutines only write fCurPercent, and
 * Update pushes that value to the slider and label.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class UILoading : MonoBehaviour
{
    public static string g_CurLoadFightSceneName = string.Empty;

    private UISlider m_Bar;
    private UILabel m_Label;

    private float fCurPercent;
    private float fLastPercent;

    /// <summary>
    /// fCurPercent uses a 0–100 scale; dividing by this gives the slider's 0–1 value.
    /// </summary>
    private float fTotalPercent = 100;

    private WaitForEndOfFrame frameWait = new WaitForEndOfFrame();

    public static bool isLoadingFightScene
    {
        get { return !string.IsNullOrEmpty(g_CurLoadFightSceneName); }
    }

    void Awake()
    {
        // The one-time initialization runs only on the non-fight path.
        if (!isLoadingFightScene)
        {
            GameInit.Init();
            ThirdPartAdvertisement.Init();
            ThirdPartEventTool.Init();
        }
        Transform trans = transform.Find("Container/Bar");
        if (trans != null)
        {
            m_Bar = trans.GetComponent<UISlider>();
        }
        trans = transform.Find("Label");
        if (trans != null)
        {
            m_Label = trans.GetComponent<UILabel>();
        }
    }

    void Start()
    {
        SetBarValue(0f);
        if (!isLoadingFightScene)
        {
            StartCoroutine(DelayLoadTable());
        }
        else
        {
            StartCoroutine(DelayLoadScene(1, 0));
        }
    }

    void SetBarValue(float value)
    {
        if (m_Bar != null)
        {
            m_Bar.value = value;
        }
        if (m_Label != null)
        {
            // For example, a value of 0.8 shows "Loading  80%".
            m_Label.text = "Loading  " + (value * 100).ToString("0") + "%";
        }
    }

    void Update()
    {
        // Only increases are shown, so the bar never moves backwards.
        if(fCurPercent > fLastPercent)
        {
            SetBarValue(fCurPercent / fTotalPercent);
            fLastPercent = fCurPercent;
        }
    }

    #region 预加载

    IEnumerator DelayLoadTable()
    {
        // A fixed two-second wait comes before any loading starts.
        yield return new WaitForSeconds(2);
        ThirdPartEventTool.UnitEvent(ThirdPartEventType.StartLoading);
        Game.TableMgr.GetInstance().LoadTables();
        fCurPercent = 10;
        // Each frame wait lets Update draw the new percentage before the next heavy step.
        yield return frameWait;
        // Yielding a nested IEnumerator makes Unity finish that coroutine before this one
        // continues, so the steps run strictly in order.
        yield return DelayLoadPlayerData();
    }

    IEnumerator DelayLoadPlayerData()
    {
        ServerDataSystem.GetInstance().Config = Game.TableMgr.GetInstance().GetConfig();
        fCurPercent = 20;
        yield return frameWait;
        ServerDataSystem.GetInstance().PlayerLocalData = PlayerData.Init();
        fCurPercent = 30;
        yield return frameWait;
        yield return DelayLoadMusic();
    }

    IEnumerator DelayLoadMusic()
    {
        fCurPercent = 40;
        SoundMgr.GetInstance().Init(GameInit.g_Init.transform);
        yield return frameWait;
        yield return DelayLoadCache();
    }

    IEnumerator DelayLoadCache()
    {
        Game.ResourceMgr.InitWeapon(1);
        fCurPercent = 50;
        yield return frameWait;
        Game.ResourceMgr.InitMonster(4);
        fCurPercent = 60;
        yield return frameWait;
        Game.ResourceMgr.InitEffect(4);
        fCurPercent = 70;
        yield return frameWait;
        Game.ResourceMgr.InitMoveBoard(2);
        fCurPercent = 80;
        yield return frameWait;
        yield return DelayLoadScene(20, 80);
        Shader.WarmupAllShaders();
    }

    IEnumerator DelayLoadScene(float range, float offset)
    {
        // An empty name loads "Main".
        string sceneName = string.IsNullOrEmpty(g_CurLoadFightSceneName) ? "Main" : g_CurLoadFightSceneName;
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);
        while (!operation.isDone)
        {
            // Maps async progress onto the range: value = progress * range + offset, so (20, 80)
            // gives 80 to 100, and (1, 0) in fight mode only reaches 1 until the final jump to
            // 100.
            fCurPercent = operation.progress * range + offset;
            yield return frameWait;
        }
        fCurPercent = 100;
    }

    #endregion

    public static void LoadScene(string sceneName)
    {
        // Stores the target and loads the "Loading" scene. There, UILoading sees the name and
        // takes the fight path, skipping initialization.
        g_CurLoadFightSceneName = sceneName;
        SceneManager.LoadScene("Loading");
    }
}
