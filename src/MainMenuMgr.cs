/*
 * Declares enums for main menu pop-out states, car level grades from S to E, and car abilities,
 * each ability paired with an addition entry.
 */
using UnityEngine;
using EltaNor;
using System.Runtime.ExceptionServices;

public enum MainMenuPopOutStates
{
    NONE,
    SNYCPLAYERDATA,
    COMPENSATEDIMONDS,
    LOGINREWARD,
    GETRENTTICKET,
    GIFTPACKAGE,       // 超级大礼包或每日大礼包
    ANNOUNCEMENT,
    NOVICEGUIDE,
    END,
}

public enum CarLevelType
{
    S,
    A,
    B,
    C,
    D,
    E
}

public enum CarAbilityType
{
    MaxSpeed,
    MaxSpeed_Addition,
    Engine,
    Engine_Addition,
    Handle,
    Handle_Addition
}
