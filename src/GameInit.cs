/*
 * Entry point. Init creates a persistent GameInit object, whose Awake publishes it as g_Init and
 * sets the localisation language. Its Update and FixedUpdate drive GameLogicSystem every frame and
 * every fixed step.
 */
using UnityEngine;
using Game;
/// <summary>
/// 游戏入口
/// </summary>
public class GameInit : MonoBehaviour {

    public static GameInit g_Init = null;
    public static void Init()
    {
        GameObject gameObject = new GameObject();
        gameObject.name = "GameInit";
        gameObject.AddComponent<GameInit>();
        // Survives scene loads, so GameLogicSystem, which is added to this same object, survives
        // too.
        DontDestroyOnLoad(gameObject);

        NGUITools.AddMissingComponent<Consolation.TestConsole>(gameObject);
    }

    void Awake()
    {
        // Must be set before anything calls GameLogicSystem.GetInstance.
        g_Init = this;
        Localization.language = GetSysLanguage();
    }
    void Update()
    {
        GameLogicSystem.GetInstance().Simulate(Time.deltaTime);
    }
    void FixedUpdate()
    {
        GameLogicSystem.GetInstance().SimulateFix(Time.fixedDeltaTime);
    }


    string GetSysLanguage()
    {
        string language = string.Empty;

        switch (Application.systemLanguage)
        {
            // Only Chinese and ChineseSimplified map to Chinese. Every other language, including
            // ChineseTraditional, gets English.
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                language = "Chinese";
                break;
            default:
                language = "English";
                break;
        }

        return language;
    }
}
