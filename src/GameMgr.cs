/*
 * Central game-flow singleton. Initial sets up the player, quest and recorder singletons and
 * attaches service components. CheckVersion flags when the running build is older than the saved
 * version. Assigning GameState drives scene changes through ChangeToState, which first shows a
 * loading overlay. It then either blocks with an update prompt when VersionError is set, or picks
 * a loading tip, closes any open prompt, saves the log and switches scene. GoToMenuOrNovice and
 * GoToNoviceStage pick the first scene after setup, and both end by assigning GameState.
 */
using System;
using UnityEngine;

public class GameMgr : SingletonClass<GameMgr>
{
	public enum State
	{
		Menu = 0,
		Race = 1,
		RestartRace = 2,
		DebugMenu = 3,
		Non = 4,
		Loading = 5
	}

	/// <summary>
	/// Set only by CheckVersion. Once true, every later state change shows the update prompt
	/// instead of switching scene.
	/// </summary>
	public bool VersionError;

	/// <summary>
	/// Starts as Non, so the first assignment counts as a change and ChangeToState skips the
	/// loading overlay for it.
	/// </summary>
	private State m_state = State.Non;

	public State GameState
	{
		get
		{
			return m_state;
		}
		set
		{
			// Assigning the current state is ignored. ChangeToState runs before m_state is
			// updated, so anything it reaches still reads the old state from GameState.
			if (value != m_state)
			{
				ChangeToState(m_state, value);
				m_state = value;
			}
		}
	}

	public bool IsRaceStart { get; set; }

	public void Initial()
	{
		Input.multiTouchEnabled = false;
		SingletonClass<PlayerData2>.Singleton.Initial();
		SingletonClass<PlayerRunTimeData>.Singleton.Initial();
		SingletonClass<QuestMgr>.Singleton.Initial();
		SingletonClass<GamePlayRecorder>.Singleton.Initialize();
		SingletonMonoBehaviour<SRMobile>.Singleton.AttachObject.AddComponent<HeartCounter>();
		SingletonMonoBehaviour<SRMobile>.Singleton.AttachObject.AddComponent<LocalPushManager>();
		SingletonMonoBehaviour<SRMobile>.Singleton.AttachObject.AddComponent<DailyReward>();
		SingletonMonoBehaviour<SRMobile>.Singleton.AttachObject.AddComponent<BackendManager>();
		SingletonMonoBehaviour<SRMobile>.Singleton.AttachObject.AddComponent<RentMotorManager>().enabled = false;
	}

	public void CheckVersion()
	{
		// An empty saved version leaves nothing to compare, so no error is raised.
		if (SingletonClass<PlayerData2>.Singleton.GameVersion == string.Empty)
		{
			return;
		}
		int num = Common.VersionToInt(SingletonMonoBehaviour<SRMobile>.Singleton.Version);
		int num2 = Common.VersionToInt(SingletonClass<PlayerData2>.Singleton.GameVersion);
		// The error is raised only when the running version number is lower than the saved one.
		// For example, if VersionToInt gives 120 for the running build and 121 for the saved one,
		// the error is set; equal or newer passes.
		if (num >= num2)
		{
			return;
		}
		Debuger.LogError("old version");
		VersionError = true;
		return;
	}

	private void ChangeToState(State fromState, State toState)
	{
		// Leaving Non or Loading shows no overlay; every other origin shows it before the work
		// below.
		if (fromState != State.Non && fromState != State.Loading)
		{
			SingletonMonoBehaviour<UIGeneralUnit>.Singleton.ShowLoading(true);
		}
		// On a version error the overlay is hidden again and the update prompt shows the saved
		// version with a V prefix, and confirming quits. No scene switch happens, but the setter
		// still records toState.
		if (SingletonClass<GameMgr>.Singleton.VersionError)
		{
			SingletonMonoBehaviour<UIGeneralUnit>.Singleton.ShowLoading(false);
			UILogicPromptMsg.OnConfirm = ExitGame;
			UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_PLEASE_UPDATE, "V" + SingletonClass<PlayerData2>.Singleton.GameVersion, string.Empty, string.Empty, string.Empty, string.Empty);
		}
		else
		{
			// Only story stage 0 gets a random tip page. Other story stages hide the tip object,
			// and Ta mode leaves it as it is.
			if (toState == State.Race || toState == State.RestartRace)
			{
				switch (SRConfig.getInstance().CurPlayMode)
				{
				case Common.PlayMode.Story:
					if (SRConfig.getInstance().CurStage != 0)
					{
						SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.transform.FindChild("*t_Loading_new").gameObject.SetActive(false);
						break;
					}
					// Integer Random.Range excludes its upper bound, so the index runs from 0 to
					// the total tip count minus one.
					SingletonMonoBehaviour<UIGeneralUnit>.Singleton.ShowGameTipsLoading(true, UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length));
					SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.transform.FindChild("*t_Loading_new").gameObject.SetActive(true);
					break;
				case Common.PlayMode.Ta:
					break;
				}
			}
			else if (fromState != State.Loading && fromState != State.Non && toState == State.Menu)
			{
				// On return to the menu, a story stage can name a fixed tip. The offsets treat the
				// flat index as ta tips, then pay tips, then game tips. With 3 ta tips, 2 pay tips
				// and tipsNum 1, GAMETIP gives 3 + 2 + 0 = 5 and PAY gives 3 + 0 = 3.
				int idx = 0;
				if (SRConfig.getInstance().CurPlayMode == Common.PlayMode.Story)
				{
					TipsType tipsType = SingletonClass<GameConfig>.Singleton.Story.stage[SingletonClass<GameConfig>.Singleton.Story.selectedStage].tipType;
					int num = SingletonClass<GameConfig>.Singleton.Story.stage[SingletonClass<GameConfig>.Singleton.Story.selectedStage].tipsNum - 1;
					// A tipsNum of 0 or less makes num negative, and the stage falls back to a
					// random tip.
					if (num < 0)
					{
						tipsType = TipsType.RANDOM;
					}
					switch (tipsType)
					{
					case TipsType.GAMETIP:
						idx = SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + num;
						break;
					case TipsType.PAY:
						idx = SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + num;
						break;
					default:
						idx = UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length);
						break;
					}
				}
				else
				{
					idx = UnityEngine.Random.Range(0, SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length);
				}
				SingletonMonoBehaviour<UIGeneralUnit>.Singleton.ShowGameTipsLoading(true, idx);
			}
			// Clears the confirm callback and hides any open prompt before leaving the current
			// scene.
			UILogicPromptMsg.OnConfirm = null;
			UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			SingletonMonoBehaviour<LogService>.Singleton.SaveToLogFile();
			switch (toState)
			{
			case State.Race:
				// Multi-touch is switched on only for Race; RestartRace leaves the current setting
				// unchanged.
				Input.multiTouchEnabled = true;
				SingletonClass<SceneManager>.Singleton.SwitchScene("Race", "null");
				break;
			case State.RestartRace:
				SingletonClass<SceneManager>.Singleton.SwitchScene("Restart", "null");
				break;
			case State.Menu:
				Input.multiTouchEnabled = false;
				SingletonClass<SceneManager>.Singleton.SwitchScene("Menu", "null");
				Messenger.Broadcast("CheckGift");
				break;
			}
			// Frees assets and memory left over from the previous scene after the switch request.
			Resources.UnloadUnusedAssets();
			GC.Collect();
		}
	}

	/// <summary>
	/// Quits whatever the confirm value is.
	/// </summary>
	private void ExitGame(bool confirm)
	{
		Application.Quit();
	}

	public void GoToMenuOrNovice()
	{
		SingletonClass<PlayerData2>.Singleton.first_time = false;
		if (!SingletonClass<PlayerData2>.Singleton.HasDoneIngameNovice)
		{
			GoToNoviceStage();
		}
		else
		{
			GameState = State.Menu;
		}
	}

	public void GoToNoviceStage()
	{
		// Resets the car, stage, scene and pending purchase and story targets, so the tutorial
		// race starts from a fixed setup with the pause button hidden.
		SingletonClass<PlayerData2>.Singleton.CurMotor = 0;
		SRConfig.getInstance().CurStage = 0;
		SingletonClass<StageData>.Singleton.CurScene.m_name = "GreatDam";
		SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar = 0;
		SingletonClass<PlayerRunTimeData>.Singleton.GoPlazaBuyCar = 0;
		SingletonClass<PlayerRunTimeData>.Singleton.NextStoryArea = 0;
		SingletonClass<PlayerRunTimeData>.Singleton.NextStoryStage = 0;
		SingletonClass<GamePlayRecorder>.Singleton.CreateAnInGameEventRowData();
		SingletonClass<PlayerRunTimeData>.Singleton.m_hasDoneFisrtRaceNovice = false;
		UIProxy.Inst.HUD_SetPauseButtonActive(false);
		SingletonClass<GameMgr>.s_singleton.GameState = State.Race;
	}
}
