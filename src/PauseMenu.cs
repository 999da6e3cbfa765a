/*
 * Runs the in-race pause and end menus. The Status property is the single switch: changing it
 * plays a button sound, shows or hides the pause/end panels and the boost button, and sets
 * Time.timeScale to 1 for Non or 0 for Pause and End. Button presses arrive as Messenger events,
 * registered only while the component is enabled. Retry, restart and quit end the race by setting
 * RaceCore to Exit, with PlayerRunTimeData.Restart choosing restart or leave. If any item flag is
 * set while paused, these three first show an item-loss prompt and act only through the Retry or
 * Quit confirm callback.
 */
using UnityEngine;

public class PauseMenu : SingletonMonoBehaviour<PauseMenu>
{
    public enum MenuType
    {
        Non,
        Pause,
        End
    }
    
    /// <summary>
    /// Defaults to Non, the first enum member, so the menu starts closed.
    /// </summary>
    private MenuType m_status;
    /// <summary>
    /// Fetched from this GameObject in OnClickHUDPause and ClickPauseOperatingSelect; the Status
    /// setter uses it on every real change, so it must be set before the first transition away from
    /// Non.
    /// </summary>
    private RaceSound m_raceSoundRef ;

    public MenuType Status
    {
        get{ return m_status;}
        set
        {
            // Reassigning the current value does nothing, not even the sound, so repeated Non or
            // Pause requests are harmless.
            if ( m_status != value )
            {
                m_raceSoundRef.play( "ButtonEnter" );

                m_status = value;

                switch ( m_status )
                {
                    case MenuType.Non:
                        UIProxy.Inst.HUD_SetBoostBtnActive(true);
                        UIProxy.Inst.Results_ShowPause( false );
                        UIProxy.Inst.Results_ShowEnd( false );
                        Time.timeScale = 1.0f;
                        break;
                    case MenuType.Pause:
                        // Any open prompt is dismissed and its confirm callback dropped, so a
                        // stale confirm cannot fire from the pause screen.
                        UIProxy.Inst.Msg_ShowMsg( false );
                        UILogicPromptMsg.OnConfirm = null;
                        UIProxy.Inst.HUD_SetBoostBtnActive(false);
                        UIProxy.Inst.Results_ShowPause( true );
                        Time.timeScale = 0.0f;
                        break;
                    case MenuType.End:
                        UIProxy.Inst.HUD_SetBoostBtnActive(false);
                        UIProxy.Inst.Results_ShowEnd( true );
                        Time.timeScale = 0.0f;
                        break;
                }
            }
        }
    }

    void OnEnable()
    {
        // On first enable m_status is already Non, so this takes the no-change path and never
        // touches m_raceSoundRef.
        Status = MenuType.Non;

        // Every listener added here is removed in OnDisable with the same delegate, so the two
        // lists must stay in step.
        Messenger.AddListener( "ClickRetry", OnClickRetry );
        Messenger.AddListener( "ClickMenu", OnClickMenu );
        Messenger.AddListener( "ClickOption", OnClickOption );
		Messenger.AddListener("ClickPauseOperatingSelect", ClickPauseOperatingSelect);
        Messenger.AddListener( "ClickResume", OnClickResume );
        Messenger.AddListener( "ClickRestart", OnClickRestart );
        Messenger.AddListener( "ClickQuit", OnClickQuit );
        Messenger.AddListener( "Click HUD Pause", OnClickHUDPause );
    }
    
    void OnDisable()
    {
        Messenger.RemoveListener( "ClickRetry", OnClickRetry );
        Messenger.RemoveListener( "ClickMenu", OnClickMenu );
        Messenger.RemoveListener( "ClickOption", OnClickOption );
		Messenger.RemoveListener("ClickPauseOperatingSelect", ClickPauseOperatingSelect);
        Messenger.RemoveListener( "ClickResume", OnClickResume );
        Messenger.RemoveListener( "ClickRestart", OnClickRestart );
        Messenger.RemoveListener( "ClickQuit", OnClickQuit );
        Messenger.RemoveListener( "Click HUD Pause", OnClickHUDPause );
    }
    
    void Update()
    {
        
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        // Runs on both pause and resume notifications; the guards in OnClickHUDPause mean it only
        // opens the menu while racing with no menu shown.
        this.OnClickHUDPause();
    }
    
    private void OnClickHUDPause()
    {
        // Pause is allowed only when no menu is open, the race result is still Racing, and the
        // race is not in its Load state.
        if (Status == MenuType.Non &&
            RaceData.RaceResult.Racing == SingletonClass<RaceData>.Singleton.m_result &&
            RaceCore.State.Load != SingletonMonoBehaviour<RaceCore>.Singleton.RaceState )
		{
			m_raceSoundRef = GetComponent<RaceSound>();

            UIProxy.Inst.Msg_ShowMsg( false );
            UILogicPromptMsg.OnConfirm = null;

            Status = MenuType.Pause;
        }
    }
    
    private void OnClickRetry()
    {
        // Any of these item flags means leaving now would lose the item, which leads to the
        // confirmation path below.
        if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration ||
            SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced ||
            SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced ||
            SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCount ||
            SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover||
            SingletonClass<PlayerData2>.Singleton.Item.MaxMotorEnhance)
        {
            // The prompt is offered only from the pause screen; from End the race exits at once.
            // The sound is played here by hand because Status does not change on this path.
            if (m_status == MenuType.Pause)
            {
                m_raceSoundRef.play("ButtonEnter");

                UILogicPromptMsg.OnConfirm = Retry;

                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ITEM_WILL_BE_LOST);
                return;
            }
        }

        // Setting Non restores timeScale to 1 before RaceCore moves to Exit; Restart true asks for
        // the race to be run again.
        Status = MenuType.Non;
        SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
        SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
    }
    
    private void OnClickMenu()
    {
        // Exits with Restart false and no item check, then disables the result buttons.
        Status = MenuType.Non;
        SingletonClass<PlayerRunTimeData>.Singleton.Restart = false;
        SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
        UIProxy.Inst.Results_SetButtonUnactive();
    }
    
    private void OnClickOption()
    {
        
    }
    private void ClickPauseOperatingSelect()
    {
		if(m_raceSoundRef == null)
		{
			m_raceSoundRef = GetComponent<RaceSound>();
		}
        // Writes the field directly, bypassing the setter: no sound, no pause panel, and timeScale
        // is left as it is.
        m_status = MenuType.Pause;
        UIProxy.Inst.Results_ShowOperatingSelection(true);
        // Added on each call and removed in SetOperating, so each selection opens one listener and
        // closes it.
        Messenger.AddListener("SetOperating", SetOperating);
    }
    private void SetOperating()
    {
        // Because m_status was set to Pause above, this runs the full Non transition, resuming
        // time and playing the sound.
        Status = MenuType.Non;
        UIProxy.Inst.Results_ShowOperatingSelection(false);
        SingletonClass<PlayerData2>.Singleton.IsFirstSetOperating = false;
        Messenger.RemoveListener("SetOperating", SetOperating);
    }
    public void OnClickResume()
    {
        Status = MenuType.Non;
    }
    
    private void OnClickRestart()
    {
        // Same check as OnClickRetry; a restart also confirms through Retry.
        if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration ||
            SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced ||
            SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced ||
            SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCount ||
            SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover||
            SingletonClass<PlayerData2>.Singleton.Item.MaxMotorEnhance)
        {
            if (m_status == MenuType.Pause)
            {
                m_raceSoundRef.play("ButtonEnter");

                UILogicPromptMsg.OnConfirm = Retry;

                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ITEM_WILL_BE_LOST);
                return;
            }
        }

        Status = MenuType.Non;
        SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
        SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
    }
    
    private void OnClickQuit()
    {
        // Same check as retry, but confirms through Quit and exits with Restart false.
        if (SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration ||
            SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced ||
            SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced ||
            SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCount ||
            SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover||
            SingletonClass<PlayerData2>.Singleton.Item.MaxMotorEnhance)
        {
            if (m_status == MenuType.Pause)
            {
                m_raceSoundRef.play("ButtonEnter");

                UILogicPromptMsg.OnConfirm = Quit;

                UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_ITEM_WILL_BE_LOST);
                return;
            }
        }

        Status = MenuType.Non;
        SingletonClass<PlayerRunTimeData>.Singleton.Restart = false;
        SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
    }
    
    private void Quit(bool isQuit)
    {
        // The prompt is closed and its callback cleared whatever the answer; on decline, Status
        // stays Pause.
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg( false );

        if ( isQuit )
        {
            Status = MenuType.Non;
            SingletonClass<PlayerRunTimeData>.Singleton.Restart = false;
            SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
            // Unlike the direct exit in OnClickQuit, a confirmed quit also calls
            // DeattachAnInGameEventRowData and disables the result buttons.
            SingletonClass<GamePlayRecorder>.Singleton.DeattachAnInGameEventRowData();
            UIProxy.Inst.Results_SetButtonUnactive();
        }
    }
    
    private void Retry(bool isRetry)
    {
        // Mirrors Quit, but a confirmed answer exits with Restart true.
        UILogicPromptMsg.OnConfirm = null;
        UIProxy.Inst.Msg_ShowMsg( false );
        
        if ( isRetry )
        {
            Status = MenuType.Non;
            SingletonClass<PlayerRunTimeData>.Singleton.Restart = true;
            SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
            SingletonClass<GamePlayRecorder>.Singleton.DeattachAnInGameEventRowData();
            UIProxy.Inst.Results_SetButtonUnactive();
        }
    }
}
