using UnityEngine;

/// <summary>
/// Folders the game saves to: the engine's data folder and the player's persistent data folder.
/// </summary>
public class GameDefine
{
    public static string DataPath
    {
        get { return Application.dataPath; }
    }

    public static string PersonalPath
    {
        get { return Application.persistentDataPath; }
    }
}
