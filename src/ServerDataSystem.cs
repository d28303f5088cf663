/*
 * Applies game rules to the player profile. Damage and offline-coin values combine TableMgr rows
 * with Config, and mutators change PlayerLocalData, then start a background save when SaveToFile
 * is true. Bullet use, scene and ship unlocks, all locks and all selections act only when the
 * item's presence in the matching dictionary allows it; otherwise they do nothing and save
 * nothing.
 */
using System.Collections.Generic;
using System;
using Tools;


/// <summary>
/// One shared instance, created on first use. PlayerLocalData starts null and Config empty; both must be
/// assigned before any other member is called.
/// </summary>
public class ServerDataSystem 
{
    public PlayerData PlayerLocalData = null;
    public ConfigDesc Config;
    static private ServerDataSystem g_Instance = null;
    static public ServerDataSystem GetInstance()
    {
        // No locking is done, so the first call should come from a single thread.
        if (null == g_Instance )
        {
            g_Instance = new ServerDataSystem();
        }

        return g_Instance;
    }

    public decimal CurDamage()
    {
        LevelDesc levelDesc = Game.TableMgr.GetInstance().GetLevelDesc(PlayerLocalData.CurPassLevel);
        PowerDesc desc = Game.TableMgr.GetInstance().GetPowerDesc(PlayerLocalData.DamageLevel);
        PowerDesc SpeedDesc = Game.TableMgr.GetInstance().GetPowerDesc(PlayerLocalData.SpeedLevel);
        // Multiplies the Damage row for DamageLevel by the Speed row for SpeedLevel and the pass
        // level's scale, with the float factors converted to decimal first. For example, Damage
        // 10, Speed 1.5 and scale 2 give 30.
        return desc.Damage * (decimal)SpeedDesc.Speed * (decimal)levelDesc.fLevelAddDamageScale;
    }

    public decimal CurBlastDamage()
    {
        PowerDesc SpeedDesc = Game.TableMgr.GetInstance().GetPowerDesc(PlayerLocalData.SpeedLevel);
        // Speed is applied a second time on top of CurDamage; for example, 30 × 1.5 × nBlastBase 3
        // gives 135.
        return CurDamage() * (decimal)SpeedDesc.Speed * Config.nBlastBase;
    }
    public float CurBlastProbability()
    {
        return Game.TableMgr.GetInstance().GetPowerDesc(PlayerLocalData.BlastProbabilityScaleLevel).BlastProbability;
    }

    public TimeSpan CalcOfflineTime()
    {
        // Unlike CurOfflineCoin, this value is not capped.
        return DateTime.Now - PlayerLocalData.OfflineData;
    }
    public decimal CurOfflineCoin()
    {
        TimeSpan span = DateTime.Now - PlayerLocalData.OfflineData;
        double dOfflineHour = span.TotalHours;
        // Offline time counts for at most two hours, so 5 hours becomes 2.0. There is no lower
        // bound, so an OfflineData later than now passes a negative value.
        if (dOfflineHour > 2.0f)
        {
            dOfflineHour = 2.0f;
        }
        return Config.CalcOfflineCoin(PlayerLocalData.OfflineCoinScaleLevel, dOfflineHour);
    }

    public int CurPassLevel()
    {
        return PlayerLocalData.CurPassLevel;
    }

    public int WeaponBulletNum(int WeaponID)
    {
        int bulletNum = 0;
        // TryGetValue leaves 0 for weapons not owned; a new profile's weapon 1 holds -1 and
        // returns that.
        PlayerLocalData.OwnWeaponDict.TryGetValue(WeaponID, out bulletNum);
        return bulletNum;
    }
    public void UnlockWeapon(int WeaponID, bool SaveToFile)
    {
        WeaponDesc desc = Game.TableMgr.GetInstance().GetWeaponDesc(WeaponID); //读取武器表
        int BulletNum = 0;
        if (PlayerLocalData.OwnWeaponDict.TryGetValue(WeaponID, out BulletNum))
        {
            // Unlocking an owned weapon adds a full load, so 5 left plus MaxBulletNum 20 gives 25.
            // The lookup uses WeaponID while the write uses desc.ID.
            BulletNum += desc.MaxBulletNum;
        }
        else
        {
            BulletNum = desc.MaxBulletNum;
        }
        PlayerLocalData.OwnWeaponDict[desc.ID] = BulletNum;
        if (SaveToFile)
        {
            SaveToLocal();
        }
    }

    public void UseBullet(int WeaponID, int BulletNum, bool SaveToFile)
    {
        WeaponDesc desc = Game.TableMgr.GetInstance().GetWeaponDesc(WeaponID);
        int TotalNum = 0;
        if (PlayerLocalData.OwnWeaponDict.TryGetValue(desc.ID, out TotalNum))
        {
            TotalNum -= BulletNum;
            // Reaching zero or below removes the weapon through LockWeapon, which handles its own
            // save; for example, 3 left minus 5 locks it.
            if (TotalNum <= 0)
            {
                LockWeapon(WeaponID, SaveToFile);
            }
            else
            {
                PlayerLocalData.OwnWeaponDict[desc.ID] = TotalNum;
                if (SaveToFile)
                {
                    SaveToLocal();
                }
            }
        }
    }
    public void AddBullet(int WeaponID, int BulletNum, bool SaveToFile)
    {
        WeaponDesc desc = Game.TableMgr.GetInstance().GetWeaponDesc(WeaponID);
        int TotalNum = 0;
        if (PlayerLocalData.OwnWeaponDict.TryGetValue(desc.ID, out TotalNum))
        {
            // BulletNum is added exactly as given, negative values included.
            TotalNum += BulletNum;
        }
        else
        {
            TotalNum = BulletNum;
        }
        PlayerLocalData.OwnWeaponDict[desc.ID] = TotalNum;
        if (SaveToFile)
        {
            SaveToLocal();
        }
    }

    public void LockWeapon(int WeaponID, bool SaveToFile = true)
    {
        if (PlayerLocalData.OwnWeaponDict.ContainsKey(WeaponID))
        {
            // CurWeaponID is left as it is, even when it named the removed weapon.
            PlayerLocalData.OwnWeaponDict.Remove(WeaponID);
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }
    public void AddCoin(decimal coin, bool SaveToFile = true)
    {
        PlayerLocalData.Coin += coin;
        if (SaveToFile)
        {
            SaveToLocal();
        }
    }
    public void SubCoin(decimal coin, bool SaveToFile)
    {
        // No bound is checked, so Coin can drop below zero, and decimal overflow throws.
        PlayerLocalData.Coin -= coin;
        if (SaveToFile)
        {
            SaveToLocal();
        }
    }

    public void PassLevel(int LevelID, bool SaveToFile)
    {
        // The level is set exactly as given, so it can also move backwards.
        PlayerLocalData.CurPassLevel = LevelID;
        if (SaveToFile)
        {
            SaveToLocal();
        }
    }

    public void ChangeCurWeapon(int WeaponID, bool SaveToFile = true)
    {
        // Selecting a weapon that is not owned is silently ignored.
        if (PlayerLocalData.OwnWeaponDict.ContainsKey(WeaponID))
        {
            PlayerLocalData.CurWeaponID = WeaponID;

            // CannonChange fires only once per profile, on the first switch to a weapon other than
            // 1; the flag is set before the save so that it is kept.
            if (!PlayerLocalData.bHasChangedWeapon && WeaponID != 1)
            {
                PlayerLocalData.bHasChangedWeapon = true;
                ThirdPartEventTool.UnitEvent(ThirdPartEventType.CannonChange);
            }
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }

    public void ChangeCurShip(int ShipID, bool SaveToFile)
    {
        if (PlayerLocalData.OwnShipDict.ContainsKey(ShipID))
        {
            PlayerLocalData.CurShipID = ShipID;
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }

    public void ChangeCurScene(int SceneID, bool SaveToFile)
    {
        if (PlayerLocalData.OwnSceneDict.ContainsKey(SceneID))
        {
            PlayerLocalData.CurSceneID = SceneID;
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }

    public void SaveToLocal()
    {
        PlayerLocalData.SaveToLocal();
    }

    public void UnlockScene(int SceneID, bool SaveToFile)
    {
        if (!PlayerLocalData.OwnSceneDict.ContainsKey(SceneID))
        {
            // 0 marks an unlocked entry, and an existing entry such as the starting -1 is kept.
            PlayerLocalData.OwnSceneDict[SceneID] = 0;
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }
    public void LockScene(int SceneID, bool SaveToFile)
    {
        if (PlayerLocalData.OwnSceneDict.ContainsKey(SceneID))
        {
            PlayerLocalData.OwnSceneDict.Remove(SceneID);
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }
    public void UnlockShip(int ShipID, bool SaveToFile)
    {
        if (!PlayerLocalData.OwnShipDict.ContainsKey(ShipID))
        {
            PlayerLocalData.OwnShipDict[ShipID] = 0;
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }
    public void LockShip(int ShipID, bool SaveToFile)
    {
        if (PlayerLocalData.OwnShipDict.ContainsKey(ShipID))
        {
            PlayerLocalData.OwnShipDict.Remove(ShipID);
            if (SaveToFile)
            {
                SaveToLocal();
            }
        }
    }

    public bool isLevelUpToLimit()
    {
        return PlayerLocalData.CurPassLevel >= Config.nLevelLimit;
    }
    public bool isPowerFull()
    {
        // All four upgrade checks share Config.nUpLimit, while the level check uses nLevelLimit.
        return PlayerLocalData.DamageLevel >= Config.nUpLimit;
    }
    public bool isSpeedFull()
    {
        return PlayerLocalData.SpeedLevel >= Config.nUpLimit;
    }
    public bool isBlastFull()
    {
        return PlayerLocalData.BlastProbabilityScaleLevel >= Config.nUpLimit;
    }
    public bool isOfflineFull()
    {
        return PlayerLocalData.OfflineCoinScaleLevel >= Config.nUpLimit;
    }
}
