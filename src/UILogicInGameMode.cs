/*
 * Holds serialized references to eight UITimeLine objects set in the Unity inspector; no code here
 * reads, plays or exposes them.
 */
using UnityEngine;

public class UILogicInGameMode : UILogicBase 
{
    [SerializeField]
    private UITimeLine tl_End;

    [SerializeField]
    private UITimeLine tl_Pause;

    [SerializeField]
    private UITimeLine tl_Result_Story;

    [SerializeField]
    private UITimeLine tl_Result_Time;

    [SerializeField]
    private UITimeLine tl_Fail;

    [SerializeField]
    private UITimeLine tl_Success;

    [SerializeField]
    private UITimeLine tl_Bonus;

    [SerializeField]
    private UITimeLine tl_Bonus_Success;
}
