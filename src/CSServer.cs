/*
 * Declares shared callback types and enums used across the game, covering request responses,
 * timeouts, the HTTP request kinds, gifts, items, quests, payments, daily missions, characters,
 * challenges, tips, data state and prices. Most enums count up from 0 by one. A few members set
 * their own values, and that matters wherever these enums are stored or compared as integers.
 */
using UnityEngine;
using System.Runtime.ExceptionServices;
using EltaNor;

/// <summary>
/// The handler gets only this one flag and no other detail about the send.
/// </summary>
public delegate void SendTAResponDelegate(bool isDone);

/// <summary>
/// Both callbacks take a plain object, so a handler has to cast it back to whatever type the sender
/// passed.
/// </summary>
public delegate void RequestResponDelegate(object obj);
public delegate void RequestTimeOutDelegate(object obj);

public enum HttpRequestType
{
    DoAction,
    AskToken,
    AskS3Token,
    SendTA,
    GetTA,
}

#region 礼物类型
/// <summary>
/// NONE is -1, below BATMAN at 0, so a "no gift" value can never collide with a valid index.
/// </summary>
public enum GiftName
{
    NONE = -1,
    BATMAN = 0,
    PANDAMAN = 1,//熊猫
    FRESHMAN = 2,//新手礼包
    TOOLGIFT = 3,//道具礼包
    MONTHCARD = 4,//月卡
};
#endregion


#region 许愿获取道具相关
public enum TypeOfTheStuffs
{
    Vehicle = 0,
    Accessory,
}

public enum TypeOfItemRegion
{
    Region_ToneUP = 0,
    Region_Color,
    Region_Pattern
}

public enum TypeOfAccessoryRegion
{
    Body = 0,
    Head,
    Back,
}

public enum RefitState
{
    Car = 0,
    Character,
};
#endregion

#region 道具
/// <summary>
/// IncreaseBoostCount jumps to 100 without shifting the rest. BoostEnhanced is set back to 2 and
/// ProtectiveCover follows it as 3, so the values are 0, 1, 100, 2, 3.
/// </summary>
public enum PropsItemType
{
    StartAcceleration,
    AccelerationEnhanced,
    IncreaseBoostCount = 100,
    BoostEnhanced = 2,
    ProtectiveCover
}

#endregion

/// <summary>
/// None takes 0 and the ten abilities run from 1 to 10 in declared order, so inserting a line
/// renumbers everything below it.
/// </summary>
public enum SuitAbilityType
{
    None = 0,
    AbsorbSceneObject,
    DropCollisionReduceVelocity,
    ExpandBoostTrigger,
    IncreaseBumpComboTime,
    EnhanceCentripetalForce,
    UpgradeBoostMaxVelocity,
    UpgradeMaxVelocity,
    IncreaseBoostTime,
    UpgradeEngineTorque,
    ExtendProtectiveCover,
}

/// <summary>
/// Values are implicit after TotalStarX = 0, so a member's number is its position in the list, and
/// TotalBumpX is 14.
/// </summary>
public enum QuestType
{
    TotalStarX=0,				//三星通关XX次
	TotalDistanceX ,				//总飞行距离达到XX千米
	MotorNumX ,						//拥有XX个引擎
	MotorMaxNumX ,					//拥有XX级及以上的引擎X个
	PlayAllStory,               //通关所有剧本		
    LimitBelowXCollision,       //碰撞次数不超过XX次
    LimitRemainXs,              //XX秒之内完成比赛
    DistanceOverXkm,            //距离超越XXkm
    OvertakeXCar,               //超越XX辆车
    OvertakXCombos,             //超车连击XX次
    BoostBelowXBoost,           //使用次数小于XX次
    ThreeStarUseXMotorInYLevel, //XX级及以上的引擎不超过Y次过关
    BumpXScore,                 //冲撞得分达到XXX分
    BumpXCombo,                 //冲撞连击XX次
    TotalBumpX,                 //累计XX次冲撞
}

#region AI_inspection
#region Main_menu
/// <summary>
/// The item members here use different integers from PropsItemType (StartAcceleration is 2 here and
/// 0 there), so converting between the two needs a mapping, not a cast.
/// </summary>
public enum DailyRewardType
{
	Coin=0,
	Diamond,
	StartAcceleration,
	AccelerationEnhanced,
	IncreaseBoostCount,
	BoostEnhanced,
	ProtectiveCover,
	Back,
	Heart,
	Motor,
	Suit,
	RentTicket,
	None
};
public enum MotorLimitType
{
	LevelAppointed=0,
	MotorAppointed,
	LevelBelow
};
#endregion

/// <summary>
/// Every member is numbered explicitly from 0 to 10.
/// </summary>
public enum SMSPayType
{
    _FRESHMAN_GIFT_ = 0,
    _6_DIAMOND_ = 1,
    _21_DIAMOND_ = 2,
    _REFILL_STAMINA_ = 3,
    _RECHARGE_N2O_ = 4,
    _STORY_TRY_AGAIN_ = 5,
    _SUPER_ENHANCE_PACKAGE_ = 6,
    _MONTH_CARD_ = 7,
    _60_DIAMOND_ = 8,
    _122_DIAMOND_ = 9,
    _220_DIAMOND_ = 10,
}

public enum DailyMissionType
{
    COMPLETE_CAREER = 0, 
    COMPLETE_GLOBAL_RACE = 1,       
    USE_N2O = 2,                    
    COMPLETE_DISTANCE = 3,          
    COMPLETE_CLASH = 4             
}

#endregion

public enum Part_type
{
    BODY,
    FACE,
    HEAD,
    ATTACHMENT
}

public enum Sex
{
    FEMALE,
    MALE
};

public enum ChallengeType
{
    Rank,
    Boss,
    Speed,
    CountDown,
    Distance,
    Overtake,
    Bump,
    TimeAttact,
    None
};

public enum TipsType
{
    PAY,
    GAMETIP,
    RANDOM
}

public enum AccomplishTipType
{
    NewCar,
    UnlockStage,
    QuestDone

}

/// <summary>
/// UNRECIEVE is 0, so a freshly defaulted field of this type starts in that state.
/// </summary>
public enum DataRecieveState
{
    UNRECIEVE,
    RECIEVING,
    RECIEVED,
    DATA_ERROR,
    NETWORK_ERROR
}

/// <summary>
/// None sits before Ticket, so Ticket is 4, not 3.
/// </summary>
public enum TypeOfPrice
{
    Gold = 0,
    Diamond,
    Cash,
    None,
    Ticket
}

public enum TypeOfTicket
{
    S = 0,
    A,
    B,
    C,
    D,
    E
}
