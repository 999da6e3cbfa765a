/*
 * Plays the game automatically each frame. It watches the game, menu and race states, and while in
 * menus it closes prompts, story teller windows and gift pop-ups. Each change of menu or race
 * state starts a coroutine after a short delay. MenuChangeState moves through the menus by
 * broadcasting Messenger events, choosing a story stage from the player's star progress, or at
 * random once no unplayed stage is left. RaceChangeState either wins at once through StoryMode or
 * gives the player vehicle to AI control and fires boosts through BoostEvent. Fields carry the
 * chosen stage and area, the lost-race flags that trigger an upgrade and an item purchase, and the
 * boost timer between these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AutoTest : MonoBehaviour
{
	/// <summary>
	/// Seconds RaceChangeState waits before reading the race state again; menu changes use
	/// menuDelayTime_ instead.
	/// </summary>
	private float raceDelayTime_ = 0f;
    private float menuDelayTime_ = 1f;
    /// <summary>
    /// Index of the chosen stage across all story stages, with -1 meaning none chosen. The stage
    /// number inside its area is curStageId - StageNumPerStoryArea * curSceneId.
    /// </summary>
    private int curStageId = -1;
    /// <summary>
    /// Story area last selected or wanted; it starts at 0, so the first StoryArea pass opens area
    /// 0.
    /// </summary>
    private int curSceneId;
    #region 開關
    /// <summary>
    /// Copy of DebugConfig.m_enableSkipRaceInAuto, kept so Update can notice when the debug flag is
    /// toggled.
    /// </summary>
    private bool enableSkipRace_;
    /// <summary>
    /// Set once the progress scan finds no zero-star stage; from then on stages are picked at
    /// random. Only the scan sets it, and only to true.
    /// </summary>
    private bool isAllStageClear_;
    /// <summary>
    /// True between picking a random stage and selecting it, so the same pick survives the trip
    /// back to the area menu when the area must change.
    /// </summary>
    private bool hasRandStage_;
    /// <summary>
    /// Set after a lost race and cleared once the plaza menu has sent the upgrade click.
    /// </summary>
    private bool isUpgradeMoto_;
    /// <summary>
    /// Set after a lost race and cleared once the props menu has clicked items.
    /// </summary>
    private bool isPurchaseTool_;
    #endregion
    #region boost
    /// <summary>
    /// True while BoostEvent may press boost; false while it counts boostWaitingTimer_ up to
    /// boostWaitingTime_.
    /// </summary>
    private bool enableBoost_;
    private float boostWaitingTimer_;
    private float boostWaitingTime_ = 10.0f;
    #endregion

    #region state
    /// <summary>
    /// States seen on the previous frame, used to detect changes. Non makes the next real state
    /// count as a change.
    /// </summary>
    private MenuCore.State preMenuState_ = MenuCore.State.Non;
    private RaceCore.State preRaceState_ = RaceCore.State.Non;
    #endregion
    
    /// <summary>
    /// Reads the skip flag here so Update does not treat its starting value as a toggle, and clears
    /// the purchase flags and the boost timer for a new run.
    /// </summary>
    private void OnEnable()
    {
        // Infinity HP
        SingletonMonoBehaviour<DebugConfig>.Singleton.m_noHeart = true;

        // Skip race
        enableSkipRace_ = SingletonMonoBehaviour<DebugConfig>.Singleton.m_enableSkipRaceInAuto;

        isUpgradeMoto_ = false;
        isPurchaseTool_ = false;

        boostWaitingTimer_ = 0.0f;

        // Paired with RemoveListener in OnDisable. The handler forces the menu logic to run again
        // after stage data arrives.
        Messenger.AddListener("StageDataDownloadDone", BackToNoneState);
    }

    private void OnDisable()
    {
        // Infinity HP
        SingletonMonoBehaviour<DebugConfig>.Singleton.m_noHeart = false;

        Messenger.RemoveListener("StageDataDownloadDone", BackToNoneState);
    }

    void Start()
    {
    }

    /// <summary>
    /// Clearing preMenuState_ makes the next Update see a change even when the menu has not moved,
    /// so MenuChangeState runs again for the current menu. This does not happen when the current
    /// menu state is itself Non.
    /// </summary>
    private void BackToNoneState()
    {
        preMenuState_ = MenuCore.State.Non;
    }

    void Update()
    {
        // Reacts to the flag being flipped mid-race: turned on, the race is won and exited at
        // once; turned off, AI takes over vehicle 0 with the same settings RaceChangeState uses.
        if (enableSkipRace_ != SingletonMonoBehaviour<DebugConfig>.Singleton.m_enableSkipRaceInAuto)
        {
            enableSkipRace_ = SingletonMonoBehaviour<DebugConfig>.Singleton.m_enableSkipRaceInAuto;

            if (SingletonMonoBehaviour<RaceCore>.Singleton)
            {
                RaceCore.State curRaceState = SingletonMonoBehaviour<RaceCore>.Singleton.RaceState;
                if (curRaceState == RaceCore.State.Race)
                {
                    StoryMode storyMode = SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<StoryMode>();
                    if (enableSkipRace_)
                    {
                        if (storyMode)
                        {
                            storyMode.ImmediateWin();
                            storyMode.stExit();
                        }
                    }
                    else
                    {
                        // Vehicle 0 matches the first entry StageData.LoadStageData puts in
                        // m_totalObj, the player.
                        AIInterface.setBehaviorSpeed(0, 120.0f, 120.0f, 120.0f);
                        AIInterface.enableAIVeh(0, true, -1f, -1);
                    }
                }
            }
        }

        // Only the Menu and Race game states are handled; any other state does nothing this frame.
        GameMgr.State curGameState = SingletonClass<GameMgr>.Singleton.GameState;

        // Menu
        if (curGameState == GameMgr.State.Menu)
        {
            // Cancel pop-up
            if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton)
            {
                // Prompt msg
                if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.activeSelf &&
                    UILogicPromptMsg.OnConfirm != null)
                {
                        // Answers the open prompt with true, the confirming choice, then clears
                        // the menu state so the menu logic runs again afterwards.
                        SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.SetActive(false);
                        UILogicPromptMsg.OnConfirm(true);

                        BackToNoneState();
                }

                // Story teller
                if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.StoryTellerWindow.activeSelf)
                {
                    // Closes the story teller window by broadcasting false.
                    Messenger.Broadcast<bool>("ShowStoryTeller", false);
                }
            }
            // Cancel Gift
            if (SingletonMonoBehaviour<UIMenuUnit>.Singleton)
            {
                GiftManager giftPackage = SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>();
                // An open gift pop-up is closed by buying the gift.
                if (giftPackage.IsGiftPopOut())
                {
                    giftPackage.BuyGift();
                }
            }

            // Menu State changed
            if (SingletonMonoBehaviour<MenuCore>.Singleton)
            {
                MenuCore.State curMenuState = SingletonMonoBehaviour<MenuCore>.Singleton.MenuState;
                // A coroutine starts only on a change, but one starts for every change, so several
                // can be waiting at once if menus change faster than menuDelayTime_.
                if (curMenuState != preMenuState_)
                {
                    StartCoroutine(MenuChangeState());
                }

                // Updated every frame, whether or not a coroutine started.
                preMenuState_ = curMenuState;
            }
        }
        // Race
        else if (curGameState == GameMgr.State.Race)
        {
            // Cancel pop-up
            if (SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.activeSelf &&
                UILogicPromptMsg.OnConfirm != null)
            {
                // Same prompt handling as in menus, with the confirm sent before the window is
                // hidden.
                UILogicPromptMsg.OnConfirm(true);
                SingletonMonoBehaviour<UIGeneralUnit>.Singleton.MsgBase.SetActive(false);
                BackToNoneState();
            }

            if (SingletonMonoBehaviour<RaceCore>.Singleton)
            {
                RaceCore.State curRaceState = SingletonMonoBehaviour<RaceCore>.Singleton.RaceState;

                // Race State changed
                if (curRaceState != preRaceState_)
                {
                    // RaceChangeState acts only when the state it reads after its delay is Race.
                    StartCoroutine(RaceChangeState());
                    preRaceState_ = curRaceState;
                }
            }
        }
    }

    /// <summary>
    /// After the delay it reads the menu state again rather than using the one that triggered it. A
    /// menu that was left during the wait is therefore skipped, and a menu entered during the wait
    /// is handled twice.
    /// </summary>
    IEnumerator MenuChangeState()
    {
        yield return new WaitForSeconds(menuDelayTime_);

        // The menu object may be gone after the wait, for example once a race has loaded.
        if(SingletonMonoBehaviour<MenuCore>.Singleton == null)
            yield break;

        switch (SingletonMonoBehaviour<MenuCore>.Singleton.MenuState)
        {
            // Both the empty state and the main menu lead into story mode.
            case MenuCore.State.Non:
            case MenuCore.State.MainMenu:
                Messenger.Broadcast<UILogicMainMenu.State>("MainMenuSelected", UILogicMainMenu.State.Story);

                break;
            case MenuCore.State.StoryArea:

                // Opens the area stored in curSceneId, which the StoryStage step sets before
                // backing out.
                Messenger.Broadcast<int>("ChallengeMenuAreaSelected", curSceneId);

                break;
            case MenuCore.State.StoryStage:

                // Picks a stage, then either backs out to change area or selects the stage inside
                // the current area.
                int sceneId = curSceneId;

                if (isAllStageClear_)
                {
                    if (hasRandStage_ == false)
                    {
                        // Random.Range with int arguments excludes the upper bound, so the pick is
                        // 0 to StoryMax-1.
                        curStageId = UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.StoryMax);
                        sceneId = (int)SingletonClass<GameConfig>.Singleton.Story.stage[curStageId].scene;
                        hasRandStage_ = true;
                    }
                }
                else
                {
                    curStageId = -1;

                    // Finds the first stage with 0 stars, then steps back past stages that are
                    // locked or already at 3 stars. The result is the latest unlocked stage before
                    // it that still lacks full stars.
                    for (int counter = 0; counter < SingletonClass<GameConfig>.Singleton.StoryMax; ++counter)
                    {
                        if (SingletonClass<PlayerData2>.Singleton.Storys[counter].Star == 0 )
                        {
                            curStageId = counter;

                            while (!SingletonClass<PlayerRunTimeData>.Singleton.IsStageUnLocked(curStageId) || 
                                   SingletonClass<PlayerData2>.Singleton.Storys[curStageId].Star == 3)
                            {
                                curStageId -= 1;
                            }

                            // Integer division gives the area. For example, with 10 stages per
                            // area, stage 23 lies in area 2 and is stage 3 within it.
                            sceneId = curStageId / ChallengeConfig.StageNumPerStoryArea;

                            break;
                        }
                    }

                    // No zero-star stage was found, so every stage has been played. The code picks
                    // one at random and switches to random mode.
                    if (curStageId < 0 && isAllStageClear_ == false)
                    {
                        curStageId = UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.StoryMax);
                        sceneId = (int)SingletonClass<GameConfig>.Singleton.Story.stage[curStageId].scene;
                        hasRandStage_ = true;

                        isAllStageClear_ = true;
                    }
                }

                // When the stage is in another area, the area is stored and the top back click
                // leaves the stage list. The next StoryArea pass then opens that area, and
                // StoryStage comes round again.
                if (curSceneId != sceneId)
                {
                    curSceneId = sceneId;
                    Messenger.Broadcast("ClickTopBack");
                }
                else
                {
                    // The in-area index is sent. Clearing hasRandStage_ afterwards means the next
                    // visit in random mode picks a new stage.
                    Messenger.Broadcast<int>("ChallengeMenuStageSelected", curStageId - ChallengeConfig.StageNumPerStoryArea * curSceneId);

                    if (hasRandStage_)
                    {
                        hasRandStage_ = false;
                    }
                }
                break;
            case MenuCore.State.StoryNote:
                Messenger.Broadcast("StoryNoteNextState");
                break;
            case MenuCore.State.StoryPlazaCar:
                // A lost race leads to one upgrade click on the next visit.
                if (isUpgradeMoto_)
                {
                    Messenger.Broadcast("ClickPlazaCarUpgrade");
                    isUpgradeMoto_ = false;
                }
                // If the current motor is not Enable, the menu backs out; otherwise it moves on.
                if (SingletonClass<PlayerData2>.GetSingleton().Motors[SingletonClass<PlayerData2>.GetSingleton().CurMotor].Status != PlayerMotor.State.Enable)
                {
                    Messenger.Broadcast("ClickTopBack");
                }
                else
                {
                    Messenger.Broadcast("ClickPlazaNextState");
                }

                break;
            case MenuCore.State.StoryPropsMenu:
                // Sends the click for every item flag already set. It then draws one of four items
                // at random and sends its click only if that item's flag is clear.
                if (isPurchaseTool_)
                {
                    if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration)
                    {
                        Messenger.Broadcast("ClickPropsItem1");
                    }
                    if (SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced)
                    {
                        Messenger.Broadcast("ClickPropsItem2");
                    }
                    if (SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover)
                    {
                        Messenger.Broadcast("ClickPropsItem5");
                    }
                    if (SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced)
                    {
                        Messenger.Broadcast("ClickPropsItem4");
                    }

                    // Values 0 to 3 map to ClickPropsItem1, 2, 5 and 4, in that order.
                    int toolId_ = UnityEngine.Random.Range(0, 4);

                    switch (toolId_)
                    {
                        case 0:
                            if (!SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration)
                            {
                                Messenger.Broadcast("ClickPropsItem1");
                            }
                            break;
                        case 1:
                            if (!SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced)
                            {
                                Messenger.Broadcast("ClickPropsItem2");
                            }
                            break;
                        case 2:
                            if (!SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover)
                            {
                                Messenger.Broadcast("ClickPropsItem5");
                            }
                            break;
                        case 3:
                            if (!SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced)
                            {
                                Messenger.Broadcast("ClickPropsItem4");
                            }
                            break;
                    }

                    isPurchaseTool_ = false;
                }
                // Sent on every props visit, whether or not items were bought.
                Messenger.Broadcast("ClickPropsPVP");

                break;
        }
    }

    IEnumerator RaceChangeState() 
    {
        // Like MenuChangeState, the race state is read again after the wait, and only Race is
        // acted on.
        yield return new WaitForSeconds(raceDelayTime_);

        if (SingletonMonoBehaviour<RaceCore>.Singleton == null)
            yield break;

        switch (SingletonMonoBehaviour<RaceCore>.Singleton.RaceState) 
        {
            case RaceCore.State.Race:
                StoryMode sm = SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<StoryMode>();

                if (enableSkipRace_)
                {
                    if (sm)
                    {
                        sm.ImmediateWin();
                        sm.stExit();

                    }
                }
                else
                {
                    // Waits frame by frame for the start, so the AI is not switched on during the
                    // countdown.
                    while(!SingletonClass<GameMgr>.Singleton.IsRaceStart)
                    {
                        yield return null;
                    }

                    AIInterface.setBehaviorSpeed(0, 120.0f, 120.0f, 120.0f);
                    AIInterface.enableAIVeh(0, true, -1f, -1);

                    if (sm)
                    {
                        // Runs BoostEvent each frame until the race ends, then exits and records
                        // whether the race was lost.
                        while (SingletonClass<GameMgr>.Singleton.IsRaceStart)
                        {
                            BoostEvent();
                            yield return null;
                        }

                        sm.stExit();

                        // Only a Lose result sets both flags; any other result clears them.
                        if (sm.GetRaceResult() == RaceData.RaceResult.Lose)
                        {
                            isUpgradeMoto_ = true;
                            isPurchaseTool_ = true;
                        }
                        else
                        {
                            isUpgradeMoto_ = false;
                            isPurchaseTool_ = false;
                        }
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Alternates between waiting and boosting. With enableBoost_ false, the timer adds
    /// Time.deltaTime until it passes boostWaitingTime_ (10 s), and then boosting is enabled. While
    /// enabled, AutoBoost is called every frame until it returns false, which resets the timer.
    /// With no boosts left, nothing happens and the timer holds.
    /// </summary>
    private void BoostEvent()
    {
        int boostCount = SingletonClass<PlayerData2>.Singleton.Item.BoostCount;

        if (boostCount > 0)
        {
            if (enableBoost_)
            {
                int range = 0;
                InputMgr inputMgr = SingletonMonoBehaviour<RaceCore>.Singleton.GetComponent<InputMgr>();

                // The range passed to AutoBoost depends on how many boosts remain: 5 boosts give
                // 90 and 2 boosts give 30.
                if (boostCount > 3)
                {
                    range = 90;

                }
                else // <= 3
                {
                    range = 30;
                }

                bool hasBoost = inputMgr.AutoBoost(range);

                if (!hasBoost)
                {
                    enableBoost_ = false;
                    boostWaitingTimer_ = 0.0f;
                }
            }
            else
            {
                boostWaitingTimer_ += Time.deltaTime;

                if (boostWaitingTimer_ > boostWaitingTime_)
                {
                    boostWaitingTimer_ = 0.0f;
                    enableBoost_ = true;
                }
            }
        }
    }
}
