/*
 * Holds the serializable player profile: coins, current selections, owned items, upgrade levels,
 * last offline time and a settings bit field. Init loads the profile through StorageTool, falls
 * back to defaults if loading throws, and seeds any profile whose ID is not positive as a new
 * player. SaveToLocal snapshots the profile and writes the copy on a background thread.
 */
using System.Collections.Generic;
using System;
using Tools;
using UnityEngine;

[Serializable]
public class PlayerData
{
    public int ID = -1;
    public string Name = string.Empty;
    public decimal Coin = 99999;
    public int CurWeaponID = 1;
    public int CurSceneID = 1;
    public int CurShipID = 1;
    public int CurPassLevel = 0;
    public Dictionary<int, int> OwnWeaponDict = new Dictionary<int, int>(); //key为武器的ID，value为拥有的子弹数量
    public Dictionary<int, int> OwnShipDict = new Dictionary<int, int>();   //key为飞船的ID，value为该飞船是否可用？
    public Dictionary<int, int> OwnSceneDict = new Dictionary<int, int>();  //key为场景的ID，value为该场景是否可用？
    public int DamageLevel = 1;     //攻击力的等级
    public int SpeedLevel = 1;      //速度的等级
    public int BlastProbabilityScaleLevel = 1;  //暴击率的等级
    public int CoinScaleLevel = 1;              //通关金币等级
    public int OfflineCoinScaleLevel = 1;       //离线金币等级
    public DateTime OfflineData = System.DateTime.Now;   //离线时间

    public const byte FlagVoice = 0x01;//声音
    /// <summary>
    /// Bit field holding the settings: 0x01 is voice and 0x02 is shake, so 0x03 means both are on.
    /// </summary>
    public byte SettingFlag = 0x00;

    public bool VoiceOpen
    {
        set
        {
            if (value)
            {
                SettingFlag |= FlagVoice;
            }
            else
            {
                // ~ promotes the byte to int (~0x01 is -2), so unchecked is needed to cast the
                // constant to byte 0xFE. For example, 0x03 & 0xFE leaves 0x02, shake only.
                SettingFlag &= unchecked((byte)~FlagVoice);
            }
        }

        get
        {
            return (SettingFlag & FlagVoice) == FlagVoice;
        }
    }

    public const byte FlagShake = 0x02; //震动
    public bool ShakeOpen
    {
        set
        {
            if (value)
            {
                SettingFlag |= FlagShake;
            }
            else
            {
                SettingFlag &= unchecked((byte)~FlagShake);
            }
        }

        get
        {
            return (SettingFlag & FlagShake) == FlagShake;
        }
    }

    public bool bHasChangedWeapon = false;

    public static PlayerData Init()
    {
        PlayerData ret = null;
        try
        {
            ret = LoadFromLocal();
        }
        catch
        {
            // Any exception from loading yields a default profile with ID -1, which the check
            // below treats as new.
            ret = new PlayerData();
        }

        // Each owned dictionary is seeded with item 1 mapped to -1, and the selections point at
        // it. Outside the Windows editor the starting coins come from ServerDataSystem.Config,
        // which must be loaded before Init.
        if (ret.ID <= 0)
        {
            ret.ID = 1;
            ret.OwnWeaponDict.Add(1, -1);
            ret.OwnShipDict.Add(1, -1);
            ret.OwnSceneDict.Add(1, -1);
            ret.CurWeaponID = 1;
            ret.CurShipID = 1;
            ret.CurSceneID = 1;
            ret.VoiceOpen = true;
            ret.ShakeOpen = true;
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                ret.Coin = 99999;
            }
            else
            {
                ret.Coin = ServerDataSystem.GetInstance().Config.nStartCoin;
            }
            
        }

        return ret;
    }
    public static string cfg_szFileLock = "FileLock";
    private static PlayerData g_SaveData = null;
    /// <summary>
    /// Saves on a thread-pool thread a copy taken now, so the game may go on changing the profile
    /// meanwhile. The static lock string keeps two saves from writing at once, each writes the
    /// newest copy waiting, and EndInvoke rethrows any save exception on the callback thread.
    /// </summary>
    public void SaveToLocal()
    {
        // MemberwiseClone is shallow, so the three dictionaries are copied so that the background
        // write never reads collections the game is still changing.
        PlayerData data = (PlayerData)MemberwiseClone();
        data.OwnWeaponDict = new Dictionary<int, int>(OwnWeaponDict);
        data.OwnShipDict = new Dictionary<int, int>(OwnShipDict);
        data.OwnSceneDict = new Dictionary<int, int>(OwnSceneDict);
        // Only the newest snapshot waits here. For example, two quick saves A then B leave B
        // waiting; the first worker writes B, and the second finds null and skips.
        g_SaveData = data;
        Action asyncHandle = null;
        asyncHandle = new Action(()=>
        {
            lock (cfg_szFileLock)
            {
                PlayerData latest = System.Threading.Interlocked.Exchange(ref g_SaveData, null);
                if (latest != null)
                {
                    StorageTool.SaveClassToLocal(latest);
                }
            } 
        });

        asyncHandle.BeginInvoke(new AsyncCallback((result) =>
        {
            Action func = (Action)result.AsyncState;
            func.EndInvoke(result);
        }), asyncHandle);
    }


    public static PlayerData LoadFromLocal()
    {
        PlayerData data = new PlayerData();
        // Starts from default values, and exceptions from StorageTool propagate up to Init.
        StorageTool.LoadClassFromLocal(ref data);
        return data;
    }
}
