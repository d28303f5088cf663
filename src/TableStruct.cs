/*
 * Plain value structs that hold one row each of game configuration: global economy settings,
 * monster board stage layouts, weapons, ships and scenes. Most members are fields filled in from
 * outside. A few computed members turn those fields into values used at runtime: level scaling
 * factors, an offline coin reward, a per-shape DeltaDis, localized names and parsed colors.
 * CalcOfflineCoin is the only member that reaches beyond its own struct, reading the player's
 * saved data and the power table through TableMgr.
 */
using UnityEngine;
using System.Collections.Generic;
////////////////////////////////////////////////////////////////////////////////////////////////////
//游戏配置数据
public struct ConfigDesc
{
    public bool isLoad;
    public decimal nStartCoin;                      //初始金币
    public decimal nBlastBase;                      //爆一面加速
    public decimal nOfflineBase;                    //离线收益
    public decimal nRandomWeaponCost;               //随机武器价格
    public float fLevelAddDamageScale;              //每关基础伤害加成
    public float fLevelAddCoinScale;                //每关基础金币加成
    public decimal nShareCoin;                      //分享金币
    public decimal nVedioCoin;                      //观看视屏金币
    public long nLevelLimit;                        //感叹号等级限制
    public long nUpLimit;                           //字母显示限制

    /// <summary>
    /// The scale grows linearly with the number of passed levels and equals 1 at level 0. For
    /// example, PassLevel 10 with fLevelAddDamageScale 0.05 gives 1 + 10 × 0.05 = 1.5. A negative
    /// per-level value can push the result below 1.
    /// </summary>
    public float CalcPassLevelDamageScale(int PassLevel)
    {
        return 1.0f + PassLevel * fLevelAddDamageScale;
    }

    /// <summary>
    /// Uses the same linear formula as the damage scale, but with fLevelAddCoinScale.
    /// </summary>
    public float CalcPassLevelCoinScale(int PassLevel)
    {
        return 1.0f + PassLevel * fLevelAddCoinScale;
    }

    /// <summary>
    /// The reward is a product of five factors: the base, the squared OfflineCoin of the current
    /// power row, both level scales and the hours. So 0 hours gives 0. For example, base 100,
    /// OfflineCoin 2, level 10 with both per-level scales at 0.1, and 1.5 hours gives 100 × 4 × 2 ×
    /// 2 × 1.5 = 2400. Casting a NaN or infinite float to decimal throws OverflowException.
    /// </summary>
    public decimal CalcOfflineCoin(int level, double hour)
    {
        // The power row is looked up on every call from the player's current
        // OfflineCoinScaleLevel, so the result follows that level as it changes.
        PowerDesc desc = Game.TableMgr.GetInstance().GetPowerDesc(ServerDataSystem.GetInstance().PlayerLocalData.OfflineCoinScaleLevel);
        return nOfflineBase              //基础
                * (decimal)Mathf.Pow(desc.OfflineCoin,2.0f)      //离线倍数
                * (decimal)CalcPassLevelDamageScale(level)              //关卡加成
                * (decimal)CalcPassLevelCoinScale(level)                //关卡金币
                * (decimal)hour;

    }
}
////////////////////////////////////////////////////////////////////////////////////////////////////
//怪物板块型表
public struct StageDesc
{
    public int ID;
    public MonterBoardPosType eType;
    public int TotalNum;
    public float MinMoveSpeed;
    public float MaxMoveSpeed;
    public float ChangeFwdProbability;
    public List<int> MonsterIDList;
    public ObjType MonsterBoardType;
    public ObjType BoardBlastEffect;
    public int ObstacleNum;                 //障碍物数量
    public float RandDeltaTime;             //随机间隔时间
    public float fPingPongTime;             //pingpong时间，用于控制pingpong速度
    public float fPingPongSpeed;
    public float fPingPongDeltaTime;
    public string PosPrefab;
    public WayPointType PrefabStage;        //使用路点生成，一个板块多少 -1 不适用，0 使用路点运动， 1.2.3  123路点运动
    public List<int> HardStageList;
    public float HardStageOpenPercent;

    /// <summary>
    /// Returns a fixed value for each board shape. One and Eleven share a single case. Any shape
    /// without its own case, including enum members added later, falls to the default of 2.0.
    /// </summary>
    public float DeltaDis
    {
        get
        {
            switch(eType)
            {
                case MonterBoardPosType.Cross:
                    return 1.0f;
                case MonterBoardPosType.LRFB:
                    return 1.0f;
                case MonterBoardPosType.Round:
                    return 2.0f;
                case MonterBoardPosType.square:
                    return 2.0f;
                case MonterBoardPosType.triangle:
                    return 2.0f;
                case MonterBoardPosType.DoubleCross:
                    return 1.2f;
                case MonterBoardPosType.Rhombus:
                    return 1.8f;
                case MonterBoardPosType.Arrow:
                    return 1.0f;
                case MonterBoardPosType.Eight:
                    return 1.2f;
                case MonterBoardPosType.TextZ:
                    return 1.2f;
                case MonterBoardPosType.One:
                case MonterBoardPosType.Eleven:
                    return 1.0f;
                case MonterBoardPosType.TextB:
                    return 1.3f;
                case MonterBoardPosType.TextD:
                    return 1.1f;
                default:
                    return 2.0f;
            }
            
        }
    }
}


////////////////////////////////////////////////////////////////////////////////////////////////////
//武器配置表
public struct WeaponDesc
{
    public int ID;                      //武器id
    public string NameKey;              //武器名字Key
    public string DescKey;              //武器描述key
    public ObjType eType;               //枚举类型
    public ObjType eFireEffect;         //开火特效
    public int nBulletID;               //子弹id
    public float DamageScale;           //伤害倍数
    public float ShootSpeed;            //子弹飞行速度
    public float MaxDistance;           //子弹最大射程
    public int MaxBulletNum;            //最大子弹数量
    public float RotationDeltaDegree;   //旋转间隔
    public int OnceShootBulletNum;      //一次发射子弹的数量
    public float ShootDeltaDegree;      //子弹之间的角度
    public AudioType eFireSound;        //开火声音
    public string szIconName;           //图标名称

    public WeaponGroup eGroup;          //所属武器组
    /// <summary>
    /// Looks up the localized text for NameKey on every read instead of storing it.
    /// </summary>
    public string Name
    {
        get { return Localization.Get(NameKey, true); }
    }
}
////////////////////////////////////////////////////////////////////////////////////////////////////
//飞机配置表
public struct ShipDesc
{
    public int ID;                  //飞机id
    public string NameKey;          //飞机名字Key
    public string DescKey;          //飞机描述key
    public string szIconName;
    public float MoveSpeed;         //飞行速度

    public float RotationSpeed;     //旋转速度
    public ObjType eType;
    public float CameraMoveSpeed;   //摄像机移动
    public float CameraRotationSpeed;   //摄像机旋转

    public string Name
    {
        get { return Localization.Get(NameKey, true); }
    }
}


////////////////////////////////////////////////////////////////////////////////////////////////////
//场景配置表
public struct SceneDesc
{
    public int ID;
    public string _BGColor;             //背景色
    public string _CameraFogColor;      //雾的颜色
    /// <summary>
    /// The hex string is parsed on every read. The boolean result of TryParseHtmlString is ignored,
    /// so the property returns whatever color the out parameter holds even when parsing fails.
    /// </summary>
    public Color BGColor
    {
        get
        {
            Color c;
            ColorUtility.TryParseHtmlString(_BGColor, out c);
            return c;
        }
    }

    /// <summary>
    /// Works the same way as BGColor, but reads _CameraFogColor.
    /// </summary>
    public Color CameraFogColor
    {
        get
        {
            Color c;
            ColorUtility.TryParseHtmlString(_CameraFogColor, out c);
            return c;
        }
    }
}
