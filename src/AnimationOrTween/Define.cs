using UnityEngine;
using System.Collections.Generic;
using Game;
namespace AnimationOrTween
{
    [DoNotObfuscateNGUI]
    public enum Trigger
    {
        OnClick,
        OnHover,            // Cursor is over the collider
        OnPress,            // Cursor/finger is over the collider and is pressed
        OnHoverTrue,        // Cursor is now over the collider
        OnHoverFalse,       // Cursor is no longer over the collider
        OnPressTrue,        // Cursor/finger just pressed down over the collider
        OnPressFalse,       // Cursor/finger was released after being pressed over the collider
        OnActivate,
        OnActivateTrue,
        OnActivateFalse,
        OnDoubleClick,
        OnSelect,           // Controller input selects this object
        OnSelectTrue,
        OnSelectFalse,
    }

    /// <summary>
    /// Determines which direction will the animation play.
    /// </summary>

    [DoNotObfuscateNGUI]
    public enum Direction
    {
        /// <summary>
        /// The sign gives the play direction, and 0 means toggle.
        /// </summary>
        Reverse = -1, // Play in reverse
        Toggle = 0,   // Play forward if currently not playing
        Forward = 1,  // Play in forward
    }

    /// <summary>
    /// Condition that must be met for the object to become disabled.
    /// </summary>

    [DoNotObfuscateNGUI]
    public enum DisableCondition
    {
        DisableAfterReverse = -1, // Disable after playback is done in reverse (tween position is at the beginning)
        DoNotDisable = 0,         // Do not disable after the animation
        DisableAfterForward = 1,  // Disable after playback is done normally (tween position is at the end)
    }

    /// <summary>
    /// Condition that must be met in order for the OnClick event to execute its notification.
    /// </summary>

    [DoNotObfuscateNGUI]
    public enum EnableCondition
    {
        DoNothing = 0,         // Do nothing -- the tween might not be enabled
        EnableThenPlay = 1,    // Enable the target, then play forward
        IgnoreDisabledState = 2,    // Continue regardless of the disabled state
    }
}
namespace Game
{
    public enum WeaponState
    {
        Invail,
        Ready,
        Fire,
        Reload,
        Empty,
    }

    public enum BulletState
    {
        Invail,
        Ready,
        Move,
        Blast,
        MoveEnd,
        HitOther,
    }

    public enum ShipState
    {
        Invail,
        Fight,
        Move1st,
        Move2nd,
        Wait,
    }

    public enum MonsterState
    {
        Invail,
        Stop,
        Move,
    }

    public enum CompetitionState
    {
        Invail,
        PrepareGame,
        Gaming,
        ShowResult,
        EndGame,

    }

    public enum CompetitionResult
    {
        Invail,
        Win,
        MoveLose,
        HitOtherLose,
    }

}

/// <summary>
/// Listeners match on these string values, so renaming a value breaks every subscriber that uses
/// the literal.
/// </summary>
public static class EventsDefine
{
	public const string Event_GameOver 		    = "GameOverEvent";
	public const string Event_StageChange 	    = "StageChangeEvent";
    public const string Event_PlayerTouch       = "PlayerTouchEvent";
    public const string Event_PlayerPress       = "PlayerPressEvent";

    public const string Event_SelectWeapon      = "WeaponSelectEvent";
    /// <summary>
    /// The same literal is raised directly by WeaponUIItem and has to stay in step with it.
    /// </summary>
    public const string Event_ShopWeaponSelect  = "WeaponShopSelectEvent";

    public const string Event_ReleaseEffect     = "ReleaseEffectEvent";
    public const string Event_LockWeapon        = "LockWeaponEvent";

    public const string Event_ContinueGame      = "ContinueGameEvent";
    public const string Event_EndGame           = "EndGameEvent";
    public const string Event_OneShootFinish    = "OneShootFinishEvent";
}


/// <summary>
/// The values rise from 1, with DeepProfile above Error at 4.
/// </summary>
public enum LogLevel
{
    Normal = 1,
    Warning = 2,
    Error = 3,

    DeepProfile = 4,
}
public enum WeaponGroup
{
    Normal = 0,
    Special = 1,
}


/// <summary>
/// obj Resources 路径 枚举
/// 顺序相关，Create函数会用到
/// </summary>
public enum ObjType
{
    /// <summary>
    /// Negative so that no resource group range can contain it.
    /// </summary>
    Invail = -1,
    WeaponStart = 0,    
    feibiao,                //001 飞镖      
    futou ,					//002 斧头      
    caidao ,				//003 菜刀      
    feibiao01 ,				//004 飞镖 随机点钉
    chuizi ,				//005 锤子      
    pingdiguo ,				//006 苹果锅 2 平底锅 1
    chanzi	 ,				//007 铲子 3
    taidao ,				//008 抬刀 2  土飞刀
    gaoerfu ,				//009 高尔夫  1
    bangzi,					//010 棒子
    liandao,				//011 镰刀 无图 生菜 替代 5
    WeaponEnd,          
    MonsterStart = 1000,	//怪物
    npc001  = 1001,
    npc002  = 1002,
    npc003  = 1003,
    npc004  = 1004,
    npc005	= 1005,			//怪物后添加
	MonsterEnd =1006,
	MoveBoardStart = 4000,	//移动板子
	taizi001 = 4001,		//台子
	taizi002 = 4002,		//台子
	taizi003 = 4003,		//台子
	taizi004 = 4004,		//台子
	taizi005 = 4005,		//台子
	/// <summary>
	/// Takes the next value after taizi005, so this is 4006.
	/// </summary>
	MoveBoardEnd ,
    EffectStart = 5000,    //特效
    MonsterDead = 5001,		//死亡
	WeaponBlast = 5002,		//武器爆炸
	MonsterHurt = 5003,		//受伤
	FireLight   = 5004,		//开火光
	BulletMask  = 5005,		//子弹拖尾迷雾
	BulletLight = 5006,		//子弹发光
	BoardBlast  = 5007,		//平台碰撞爆炸特效
    KaiXiang_01 = 5008,	    //开箱第一个特效
    baoxiang = 5009,		//最后宝箱
    //子弹拖尾特效
    Bulletfeibiao = 5010,   //001 飞镖      
    Bulletfutou = 5011,  //002 斧头      
    Bulletcaidao = 5012, //003 菜刀      
    TX_Hit = 5013,         //Attack 打击反馈
    TX_Xue_02 = 5014,	  // Hitted 怪物死亡爆血效果
    TX_Ren_01 = 5015,    // 人群碰撞特效1  功能同5008
    TX_Ren_02 = 5016,    // 人群碰撞特效2  功能同5008
    MonsterDead01 = 5017,
    MonsterDead02 = 5018,
    Bulletfeibiao01 = 5019,//004 飞镖 随机点钉
    Bulletchuizi = 5020,   //005 锤子      
    MonsterDead03 = 5021,  // Hitted2 死亡爆血2
    Bulletpingdiguo = 5022,//006 苹果锅 2 平底锅 1
    Bulletchanzi = 5023, //007 铲子 3
    Bullettaidao = 5024, //008 抬刀 2  土飞刀
    Bulletgaoerfu = 5025,  //009 高尔夫  1
    Bulletbangzi = 5026,  //棒子子弹
    Bulletliandao = 5027, //011 镰刀 无图 生菜 替代 5
    EffectEnd = 5028,
	ItemStart = 10000,      //物品、飘出来的金币
	ItemEnd = 10001,

	UIPrefabStart = 20000,		//UI伤害条
	Blood, //= 20001,
    TalkBoard,
	UIPrefabEnd = 20003,

    ShipPrefabStart = 30000,
    ShipPrefabEnd = 30001,

};

/// <summary>
/// 怪物动画枚举
/// </summary>
public enum MonsterAniType
{
    /// <summary>
    /// AniStart and AniEnd alias Stand (0) and Dance4 (9), so the range is inclusive at both ends.
    /// </summary>
    AniStart = 0,
    Stand = 0,
    RunSlow = 1,
    RunFast = 2,
    Dance = 3,
    Dance1 = 4,
    Dance2 = 5,
    Dance3 = 6,
    Run1 = 7,
    Run2 = 8,
    Dance4 = 9,
    /// <summary>
    /// AniEnd aliases Dance4 (9) and is the last member of the range; new animations have to move
    /// it.
    /// </summary>
    AniEnd = 9,
}

public enum MonsterGroup
{
    Invail = -1,
    Normal, //普通
    Elite, //精英
    Boss,  //BOSS
    Obstacle, //障碍
}

public enum ShopItemState
{
    /// <summary>
    /// Zero is the default of the enum, so an unset slot reads as Invail.
    /// </summary>
    Invail = 0,
    Weapon = 1,
    Ship = 2,
    Scene = 3,
}

public enum ThirdPartEventType
{
    Invail = 0,
    StartLoading = 1,
    EnterGame = 2,
    CannonChange = 3,
    PowerUp = 4,
    SpeedUp = 5,
    BlastUp = 6,
    OfflineUp = 7,
}
public enum LevelTurnType
{
	Circle = 0,
	Triangle = 1,
	
}

public enum WayPointType
{
    /// <summary>
    /// Center uses -1 so that stage numbers can match their values from 1 to 8.
    /// </summary>
    Center = -1,
    WayPoint = 0,
    Stage1 = 1,
    Stage2 = 2,
    Stage3 = 3,
    Stage4 = 4,
    Stage5 = 5,
    Stage6 = 6,
    Stage7 = 7,
    Stage8 = 8,
}

public struct WordDesc
{
    public int ID;
    public string Key;
}

public enum AdvertiseType
{
    Invail = 0,
    advertiseStart = 1,
    offlinereward = 2,
    revivereward = 3,
    shopcoin = 4,
    freecoin = 5,
    doublecoin = 6,
    multiweapon = 7,

    /// <summary>
    /// Marks the end of the ad types: valid types lie strictly between advertiseStart and this
    /// value.
    /// </summary>
    advertiseEnd = 8,
};
public enum AudioType
{
    Invail = 0,
    Click = 1,
    Fire01 = 2,
    Fire02 = 3,
    Fire03 = 4,
    Fire04 = 5,
    Fire05 = 6,
    ShipMove = 7,
    MonsterDead = 8,
    BulletBlast = 9,
    Error = 10,
    LevelUp = 11,
    Victroy = 12,
    Lose = 13,
    Reward = 14,
    BoardBlast = 15,
    ChangeWeapon = 16,
};

public enum MonsterAnimationType
{
    Stop = 0,
    Move = 1,
    Dance = 2,
}

public struct LevelDesc
{
    public int ID;
    public string NameKey;
    public string IconPath;
    public string LevelMap;
    public string LevelType;
    public List<int> StageList;

    public int Unlock_PassLevelID;
    public long Unlock_Coin;
    public float Unlock_Damage;
    public float Unlock_VideoTime;
    public long Unlock_CoinCost;
    public int Unlock_ItemCost;

    public bool Pass_ClearMonster;
    public decimal Pass_DamageTotal;
    public decimal Pass_CoinTotal;

    public int Award_ItemID;
    public int Award_WeaponID;
    public decimal Award_Coin;
    public float fLevelAddDamageScale;
}

public struct ItemDesc
{
    public int ID;
    public string NameKey;
    public string DescKey;
    public string Icon;
    public int Level;
    public ObjType eType;
    public long Price;
};


public enum MonterBoardPosType
{
    LRFB = 0, //左右上下
    Cross = 1, //十字
    Round = 2, //环形
    square = 3, //方形
    triangle = 4, //三角
    DoubleCross = 5, //双十
    Rhombus = 6, //菱形
    Arrow = 7, //箭头
    Eight = 8, //八个
    TextZ = 9, //Z
    One = 10, //1
    Eleven = 11, //11
    TextB = 12, //B
    TextD = 13, //D
};

public struct DropItemDesc
{
    public int ID;
    public string DescKey;
    public string DebugDesc;
    public int ContentID1;
    public int ContentNum1;
    public int ContentID2;
    public int ContentNum2;
}

public struct DropItemContentDesc
{
    public int ID;
    public string NameKey;
    public int ContentID1;
    public int ContentID2;
    public int ContentID3;
    public int ContentID4;
    public int ContentID5;
    public int ContentID6;
    public int ContentID7;
    public int ContentID8;
}

public struct PowerDesc
{
    public int ID;
    public decimal Cost;
    public decimal Damage;
    public float BlastProbability;
    public float Speed;

    public float OfflineCoin;
}

public struct MonsterDesc
{
    public int ID;
    public string NameKey;
    public string ContentKey;
    public ObjType eType;
    public int HP;//血量
    public float fDefense;//防御干扰系数(百分比)
    public ObjType eHurtEffect;
    public ObjType eDeadEffect;
    public int DropID;//掉落库ID
    public decimal DropCoin;//偷窃金币数量
    public MonsterGroup MonGroup;//怪兽类型区分
    public float fMoveSpeed;//怪物的移动速度
    public float fMoveTime;//怪物的移动走路时间
    public float fMoveDeltaTime;//怪物移动停顿时间间隔
    public float fRotationSpeed;//怪物的转身速度
    public float fMaxDisFromMid;//离中点最远点值
    public List<int> MonsterTalkIDlist;//怪物对话
    public float fTalkPercent;//触发说话几率
    public float fTalkDeltaTime;//触发说话后的间隔时间
    public MonsterAniType eAniType;
}

public struct BulletDesc
{
    public int ID;
    public string NameKey;
    public string DescKey;
    public float BlastRange;
    public float BlastDamageScale;
	public float BlastProbability;
    public ObjType eType;
    public ObjType BlastEffect;
    public ObjType MaskEffect;
	public float BulletRadius;
	public float BulletLength;
	public float BulletRotationSpeed;
}

public struct SoundDesc
{
    public AudioType eType;
    public string Name;
    public string Debug;

}

public struct TurnDesc
{
	public int ID;
	public float fStartSpeed;
	public float fMaxSpeed;
	public float fExtraTime;
	public float fKeepTime;
}
