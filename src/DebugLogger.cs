/*
 * Logs a message to Unity's console when its level passes a run-time threshold and the platform
 * check allows it.
 */
using UnityEngine;

public class DebugLogger
{
    public static LogLevel cfgCurLogLevel = LogLevel.Error;

    public static void ShowLog(string logText, LogLevel level)
    {
        // The default threshold is Error, and any code can change it at run time because it is a
        // public static field.
        if (level <= cfgCurLogLevel && IsCanShowLog())
        {
            Debug.Log(logText);
        }   
    }

    public static bool IsCanShowLog()
    {

        // Both branches return true, so every platform passes this check and only the level test
        // filters output.
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return true;
               
            default:
                return true;
        }
    }

}
