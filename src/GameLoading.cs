/*
 * Drives the loading screen shown before a race, in one of three modes picked by Initialize: a tip
 * page, a story-stage page, or a time-attack page. The time-attack mode runs as a coroutine that
 * asks SRMGameClient for rivals, downloads any new ghost files into a local GhostDataBase, picks
 * rivals by rank from that database and fills the player slots. Counter runs once a second beside
 * it, sharing time_counter, isTimeOut and isEnterRace. Whichever finishes first wins: the
 * coroutine enters the race, or Counter stops it and shows a timeout prompt. Download and lookup
 * failures show a prompt whose confirm handler, ConfirmDownloadError, returns to the race props
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using UnityEngine;

public class GameLoading : MonoBehaviour
{

	/// <summary>
	/// Whole seconds counted by Counter since the time-attack load began; OnEnable and
	/// ShowTALoading reset it to 0.
	/// </summary>
	private float time_counter = 0;

	/// <summary>
	/// Set by Counter when the limit passes first; checked at the end of ShowTALoading so a late
	/// finish does not enter the race.
	/// </summary>
	bool isTimeOut = false;

	/// <summary>
	/// Set once ShowTALoading enters the race, so Counter then only stops its repeating call
	/// instead of raising a timeout.
	/// </summary>
	bool isEnterRace = false;

	/// <summary>
	/// Next player slot that ShowPlayer fills in the test-ghost path.
	/// </summary>
	int showIdx = 0;

	/// <summary>
	/// The integer values are 0, 1 and 2 in declaration order.
	/// </summary>
	public enum LoadingType : int
	{
		GameTip = 0,
		TA,
		Story,

	};

	// Use this for initialization
	void Start()
	{

	}
	
	// Update is called once per frame
	void Update()
	{

	}

	/// <summary>
	/// The money stage label is hidden first, so only the Story case with CurStoryIndex 1 leaves it
	/// visible. GameTip does nothing here; its page is built by ShowGameTipsLoading.
	/// </summary>
	public void Initialize(LoadingType type)
	{
		UIProxy.Inst.GameLoading_ShowMoneyStageLabel(false);
		switch (type)
		{
		case LoadingType.GameTip:
			break;
		case LoadingType.Story:
			// Shows the story page for the current stage's challenge type, then blocks menu state
			// changes and moves the menu to Exit.
			ShowStoryLoading(true, SingletonClass<GameConfig>.Singleton.Story.stage[SRConfig.getInstance().CurStage].type);
			SingletonMonoBehaviour<MenuCore>.Singleton.m_canChangeState = false;
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.Exit, 0, false);
			if (SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex == 1)
			{
				UIProxy.Inst.GameLoading_ShowMoneyStageLabel(true);
			}
			break;
		case LoadingType.TA:
			SingletonMonoBehaviour<MenuCore>.Singleton.m_canChangeState = false;
			// Started by name because Counter stops it with StopCoroutine("ShowTALoading"), and in
			// Unity a string stop only reaches coroutines started by string.
			StartCoroutine("ShowTALoading", true);
			break;
		}
	}

	/// <summary>
	/// The listener added here is removed in OnDisable, so each enable adds exactly one
	/// subscription.
	/// </summary>
	void OnEnable()
	{
		Messenger.AddListener("Command_Error", SendCommandError);
		time_counter = 0;
	}

	void OnDisable()
	{
		Messenger.RemoveListener("Command_Error", SendCommandError);
	}

	/// <summary>
	/// Runs when "Command_Error" is broadcast. It sets the confirm handler before the no-internet
	/// prompt opens, so confirming leads to ConfirmDownloadError.
	/// </summary>
	void SendCommandError()
	{
		UILogicPromptMsg.OnConfirm = ConfirmDownloadError;
		UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
	}


	/// <summary>
	/// Hiding only turns off the general base and the camera manager's flag; the page parts are set
	/// only when showing.
	/// </summary>
	public void ShowStoryLoading(bool _isShow, ChallengeType type)
	{
		SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(_isShow);
		SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookLoaingIsShowing = _isShow;
		if (_isShow)
		{
			UIProxy.Inst.GameLoading_SetLoadingActive(true);
			UIProxy.Inst.GameLoading_SetStageLoadingActive(true);
			UIProxy.Inst.GameLoading_SetStoryBaseActive(true);
			UIProxy.Inst.GameLoading_SetTABaseActive(false);
			UIProxy.Inst.GameLoading_SetGameTipBaseActive(false);
			UIProxy.Inst.GameLoading_SetHeadingActive(false);

			ChallengeConfig.Stage a = SingletonClass<GameConfig>.Singleton.Story.stage[SRConfig.getInstance().CurStage];
			// Passes the three-, two- and one-star condition texts with their reward counts, the
			// goal and tip for this challenge type, a bonus line built from a literal prefix plus
			// threeStarsPassBonus, and the type's name, all indexed by (int)type.
			UIProxy.Inst.GameLoading_SetStoryLoadingLabel(a.conditions.threeStar.conditionMsg, a.conditions.threeStar.rewardNum.ToString(), a.conditions.twoStar.conditionMsg, a.conditions.twoStar.rewardNum.ToString(), a.conditions.oneStar.conditionMsg, a.conditions.oneStar.rewardNum.ToString()
				, SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.storyTips[(int)type].goal, SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.storyTips[(int)type].tip, "首次三星 +     " + a.threeStarsPassBonus,
				ChallengeConfig.TypeInChinese[(int)type], type);
			// The texture index is scene * 2 + direction, so scene 3 with direction 1 selects
			// texture 7.
			UIProxy.Inst.GameLoading_SetStorySceneTexture((int)a.scene * 2 + (int)a.direction);
		}
	}

	/// <summary>
	/// Its result is shared state rather than a return value: RivalsData, ghostDataURLs and
	/// ghostHeaderDataURLs are refilled with the chosen rivals, and m_realGhostNum holds their
	/// count.
	/// </summary>
	public IEnumerator ShowTALoading(bool _isShow)
	{
		int rivalNumInNeed = SingletonClass<GameConfig>.Singleton.RaceRival.RivalNum;
		// Preset to the configured count; it is lowered later if the local database holds fewer
		// ghosts.
		SingletonClass<StageData>.Singleton.m_realGhostNum = rivalNumInNeed;

		//for temporatory debug only
		if (SingletonMonoBehaviour<DebugConfig>.Singleton.m_TestGhost)
		{
			// Deletes the numbered ghost files 1 to N and their headers, then fakes the rival
			// slots with ShowPlayer and goes to Exit with 2, skipping all fetching and the timeout
			// clock.
			for (int i = 1; i <= rivalNumInNeed; i++)
			{
				if (File.Exists(Common.GhostDownloadDataPath + i.ToString() + ".dat"))
				{
					File.Delete(Common.GhostDownloadDataPath + i.ToString() + ".dat");
				}
				if (File.Exists(Common.GhostDownloadDataPath + i.ToString() + "_header.dat"))
				{
					File.Delete(Common.GhostDownloadDataPath + i.ToString() + "_header.dat");
				}
			}
			Invoke("ShowPlayer", 0.7f);
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.Exit, 2, false);
			yield break;
		}

		SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(_isShow);
		SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookLoaingIsShowing = _isShow;

		// RivalsData is emptied before the request, so its count afterwards can be compared with
		// downloadNum.
		if (SingletonClass<PlayerRunTimeData>.Singleton.RivalsData == null)
		{
			SingletonClass<PlayerRunTimeData>.Singleton.RivalsData = new List<PlayerRunTimeData.RivalData>();
		}
		else
		{
			SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Clear();
		}
		
		if (_isShow)
		{
			UIProxy.Inst.GameLoading_SetLoadingActive(true);
			UIProxy.Inst.GameLoading_SetStageLoadingActive(true);
			UIProxy.Inst.GameLoading_SetTABaseActive(true);
			UIProxy.Inst.GameLoading_SetStoryBaseActive(false);
			UIProxy.Inst.GameLoading_SetGameTipBaseActive(false);
			UIProxy.Inst.GameLoading_SetHeadingActive(false);
            UIProxy.Inst.GameLoading_SetTABaseEnter(true);
			
			string nickNameCN = string.Empty;
			// A non-empty NickName is converted through UnicodeToString2; otherwise the plain Name
			// is shown. Slot 0 is always the player.
			if (SingletonClass<PlayerData2>.Singleton.NickName != string.Empty)
			{
				Common.UnicodeToString2(ref nickNameCN, SingletonClass<PlayerData2>.Singleton.NickName);
			}
			else
				nickNameCN = SingletonClass<PlayerData2>.Singleton.Name;

			UIProxy.Inst.GameLoading_SetTAPlayerEnter(0, true);
			// The character index is shifted by one for the image; rival slots pass their role
			// unchanged.
			UIProxy.Inst.GameLoading_SetTAPlayerImage(0, SingletonClass<PlayerData2>.Singleton.CurChar + 1);
			UIProxy.Inst.GameLoading_SetTAPlayerName(0, nickNameCN);
			// Starts the one-second timeout clock from 0, with the flags of an earlier load cleared.
			time_counter = 0;
			isTimeOut = false;
			isEnterRace = false;
			InvokeRepeating("Counter", 1f, 1f);

			string curStageName = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent().m_RankListID;
			//Fetch Data
			GhostDataBase localDataBase = new GhostDataBase(curStageName);
			localDataBase.Load();
			int localDataNum = localDataBase.GetDataNum();
			// Always at least 1; if the local store is short, it asks for the shortfall. Needing 5
			// with 2 stored asks for 3; with 7 stored it still asks for 1.
			int downloadNum = 1;

			if (localDataNum < rivalNumInNeed)
			{
				downloadNum = rivalNumInNeed - localDataNum;
			}

			int playerRank = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_rank;
			yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.GetRivalInfo(playerRank, curStageName, downloadNum));

			float startTime_ = Time.realtimeSinceStartup;

			// Waits up to 10 seconds of real time, unaffected by Time.timeScale, for the rival
			// reply; on timeout it carries on with whatever RivalsData holds.
			while (!SingletonClass<PlayerRunTimeData>.Singleton.m_IsGetRivalFinished && (Time.realtimeSinceStartup - startTime_ < 10f))
			{
				yield return null;
			}

			// A short reply is only logged; the local database still supplies rivals below.
			if (SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Count != downloadNum)
			{
				Debuger.LogWarning("Server Has No Ghost Data Error");
			}

			List<PlayerRunTimeData.RivalData> newRivalList = new List<PlayerRunTimeData.RivalData>();
			for (int i=0; i < SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Count; ++i)
			{
				PlayerRunTimeData.RivalData rival_ = SingletonClass<PlayerRunTimeData>.Singleton.RivalsData[i];
				// Keeps only rivals that the local database reports as new for their id and grade,
				// so ghosts already stored are not downloaded again.
				if (localDataBase.IsNewData(rival_.ark_id, rival_.grade))
				{
					newRivalList.Add(rival_);
				}
			}

			// Cleared so that GetRivalDataUrl fills these lists for the new rivals only, in the
			// same order as newRivalList.
			SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Clear();
			SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Clear();

			if (newRivalList.Count > 0)
			{
				yield return StartCoroutine(SingletonMonoBehaviour<SRMGameClient>.Singleton.GetRivalDataUrl(newRivalList, curStageName));

				// If any URL is missing, downloading and inserting are skipped and the database is
				// saved unchanged.
				if (SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Count == newRivalList.Count)
				{
					yield return StartCoroutine(DownloadGhostDataUrl());

					if (!SingletonMonoBehaviour<SRMGameClient>.Singleton.RequestSuccess)
					{
						Debuger.LogError("Download Ghost Error");
						SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(false);
						UILogicPromptMsg.OnConfirm = ConfirmDownloadError;
						UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
						yield break;
					}

					// DownloadGhostDataUrl only logs failures, so each expected header and data
					// file is checked on disk by the name after the URL's last '/'.
					for (int i = 0; i < SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Count; ++i)
					{
						string url = SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs[i];
						string file = url.Substring(url.LastIndexOf("/") + 1);
						if (!File.Exists(Common.GhostDownloadDataPath + file))
						{
							Debuger.LogError("Get URL, But Download Ghost From Server Error");
							SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(false);
							UILogicPromptMsg.OnConfirm = ConfirmDownloadError;
							UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							yield break;
						}

						url = SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs[i];
						file = url.Substring(url.LastIndexOf("/") + 1);
						if (!File.Exists(Common.GhostDownloadDataPath + file))
						{
							Debuger.LogError("Get URL, But Download Ghost From Server Error");
							SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(false);
							UILogicPromptMsg.OnConfirm = ConfirmDownloadError;
							UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
							yield break;
						}
					}

					// Pairs rivals with URLs by index, which relies on the URL lists matching
					// newRivalList one to one.
					for(int i=0; i < newRivalList.Count; ++i)
					{
						PlayerRunTimeData.RivalData r = newRivalList[i];
						localDataBase.InsertGhostData(r.ark_id, r.grade, SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs[i], SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs[i], r.nick_name, r.role);
					}
				}
				localDataBase.Save();
			}

			// The lists are cleared again because they are refilled below with the rivals actually
			// raced, not the ones just downloaded.
			localDataNum = localDataBase.GetDataNum();
			SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Clear();
			SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Clear();
			SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Clear();
			// Caps the rival count at what is stored: needing 5 with 3 stored races 3.
			if (SingletonClass<StageData>.Singleton.m_realGhostNum > localDataNum)
			{
				SingletonClass<StageData>.Singleton.m_realGhostNum = localDataNum;
			}

			float curBestRecord = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.CurRaceRecord.m_grade;
			int curRankInDataBase = localDataBase.GetRankByRecord(curBestRecord);

			// Zero races give a win rate of 0 instead of dividing by zero; 3 wins in 12 races give
			// 0.25.
			float winRate = (SingletonClass<PlayerData2>.Singleton.TotalRaceTimes == 0) ? 0 : (float)SingletonClass<PlayerData2>.Singleton.TAWinTimes / (float)SingletonClass<PlayerData2>.Singleton.TotalRaceTimes;
			int[] Rivals = new int[SingletonClass<StageData>.Singleton.m_realGhostNum];
			// Fills Rivals with one zero-based database rank per ghost, chosen from the win rate,
			// the player's place in the database and its size.
			SingletonClass<GameConfig>.Singleton.RaceRival.GetRivalsRank(winRate, curRankInDataBase, localDataNum, ref Rivals);

			for (int i=0; i < SingletonClass<StageData>.Singleton.m_realGhostNum; ++i)
			{
				// The returned array holds grade, data URL, header URL, nick name and role at
				// indexes 0 to 4.
				string[] rivalUrl = localDataBase.GetDataByRank(Rivals[i] + 1);//server rank start at 1, local database list start at 0;
				if (rivalUrl == null)
				{
					Debuger.LogError("Search Ghost in Local DataBase Error");
					SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(false);
					UILogicPromptMsg.OnConfirm = ConfirmDownloadError;
					UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_INTERNET, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
					yield break;
				}

				SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Add(rivalUrl[1]);
				SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs.Add(rivalUrl[2]);

				PlayerRunTimeData.RivalData rivalData_ = default(PlayerRunTimeData.RivalData);
				rivalData_.grade = Convert.ToDouble(rivalUrl[0]);
				rivalData_.nick_name = rivalUrl[3];
				rivalData_.role = Convert.ToInt32(rivalUrl[4]);
				SingletonClass<PlayerRunTimeData>.Singleton.RivalsData.Add(rivalData_);

				nickNameCN = string.Empty;
				Common.UnicodeToString2(ref nickNameCN, rivalData_.nick_name);
				// Rival i goes to slot i + 1 because slot 0 holds the player.
				UIProxy.Inst.GameLoading_SetTAPlayerEnter(i + 1, true);
				UIProxy.Inst.GameLoading_SetTAPlayerImage(i + 1, rivalData_.role);
				UIProxy.Inst.GameLoading_SetTAPlayerName(i + 1, nickNameCN);
            }
			showIdx = 0;
		}
		// Reached with isTimeOut false only if Counter has not fired. Setting isEnterRace makes
		// the next Counter call stop the clock quietly.
		if (!isTimeOut)
		{
			SingletonMonoBehaviour<MenuCore>.Singleton.m_canChangeState = false;
			SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.Exit, 0, false);
			isEnterRace = true;
		}


	}

	/// <summary>
	/// For each index, fetches the data URL and then the header URL at the same index. Each body is
	/// base64 text, decoded and written under GhostDownloadDataPath using the URL's last path
	/// segment as the file name. A failed request is only logged and that file is skipped.
	/// </summary>
	private IEnumerator DownloadGhostDataUrl()
	{
		for (int i = 0; i < SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs.Count; ++i)
		{
			using (WWW www = new WWW(SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs[i]))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debuger.Log("[ERROR] GhostData Download failed. " + www.error.ToString());
					Debuger.Log("[ERROR] GhostData url: " + SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs[i]);
				}
				else
				{
					string savename = string.Empty;
					Uri uri = new Uri(SingletonClass<PlayerRunTimeData>.Singleton.ghostDataURLs[i]);
					savename = Common.GhostDownloadDataPath + uri.Segments[uri.Segments.Length - 1];
					byte[] buf = Convert.FromBase64String(www.text);
					try
					{
						string path = Path.GetDirectoryName(savename);
						// Creates the download folder on first use, so the write does not fail on
						// a missing directory.
						if (!Directory.Exists(path))
						{
							Directory.CreateDirectory(path);
						}
						File.WriteAllBytes(savename, buf);
					}
					catch (FileLoadException ex)
					{
						Debuger.Log("[ERROR] GhostData save to disk failed: " + ex);
					}
					www.Dispose();
				}
			}
			using (WWW www = new WWW(SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs[i]))
			{
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					Debuger.Log("[ERROR] GhostHeaderData Download failed. " + www.error.ToString());
					Debuger.Log("[ERROR] GhostHeaderData url: " + SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs[i]);
				}
				else
				{
					string savename = string.Empty;
					Uri uri = new Uri(SingletonClass<PlayerRunTimeData>.Singleton.ghostHeaderDataURLs[i]);
					savename = Common.GhostDownloadDataPath + uri.Segments[uri.Segments.Length - 1];
					byte[] buf = Convert.FromBase64String(www.text);
					try
					{
						string path = Path.GetDirectoryName(savename);
						if (!Directory.Exists(path))
						{
							Directory.CreateDirectory(path);
						}
						File.WriteAllBytes(savename, buf);
					}
					catch (FileLoadException ex)
					{
						Debuger.Log("[ERROR] GhostHeaderData save to disk failed: " + ex);
					}
					www.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Called every second by InvokeRepeating. With a 10-second limit, the calls at 1 to 11 seconds
	/// raise the count to 11, and the call at 12 seconds finds 11 &gt; 10 and acts.
	/// </summary>
	private void Counter()
	{
		if (time_counter <= SingletonMonoBehaviour<SRMGameClient>.Singleton.m_download_time_out_second)
		{
			time_counter ++;
		}
		else
		{
			if (!isEnterRace)
			{
				isTimeOut = true;
				// Stops the time-attack coroutine by name. CancelInvoke with no argument also
				// cancels every other pending Invoke on this behaviour.
				StopCoroutine("ShowTALoading");
				CancelInvoke();
				Debuger.LogError("Download Ghost time out");
				SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(false);
				UILogicPromptMsg.OnConfirm = ConfirmDownloadError;
				UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_TIMEOUT, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			else
				CancelInvoke();
		}
	}

    /// <summary>
    /// Fills slots 0 to 5 one at a time, 0.7 seconds apart, with a random image index from 0 to 6
    /// (Range excludes 7) and a label made from a literal and the slot number.
    /// </summary>
    private void ShowPlayer()
    {
        UIProxy.Inst.GameLoading_SetTAPlayerEnter(showIdx, true);
        UIProxy.Inst.GameLoading_SetTAPlayerImage(showIdx, UnityEngine.Random.Range(0, 7));
        UIProxy.Inst.GameLoading_SetTAPlayerName(showIdx, "JOJO " + showIdx);
        showIdx ++;
        if (showIdx < 6)
        {
            Invoke("ShowPlayer", 0.7f);
        }
    }



    /// <summary>
    /// Ignores isConfirm, so either answer returns to the race props menu. OnConfirm is cleared
    /// first so a later prompt does not reuse this handler.
    /// </summary>
    private void ConfirmDownloadError(bool isConfirm)
	{
		UIProxy.Inst.TOP_Init();
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty);
		SingletonMonoBehaviour<UIGeneralUnit>.Singleton.ShowLoading(false);
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.RaceRank.SetActive(false);
		SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.RacePropsMenu, 1, false);
		UIProxy.Inst.TOP_SetHeartInit(SingletonClass<PlayerData2>.Singleton.Heart, 5);
	}

	/// <summary>
	/// num is one flat index over three lists in order: taTips, then payTips, then gameTips. With
	/// 3, 2 and 8 entries, num 4 selects payTips[1] and num 10 selects gameTips[5]. All tip images
	/// are turned off first, so an index past the end leaves them off.
	/// </summary>
	public void ShowGameTipsLoading(bool _isShow, int num)
	{
		SingletonMonoBehaviour<UIGeneralUnit>.Singleton.Base.SetActive(_isShow);
		if (_isShow)
		{
			UIProxy.Inst.GameLoading_SetLoadingActive(true);
			UIProxy.Inst.GameLoading_SetStageLoadingActive(true);
			UIProxy.Inst.GameLoading_SetGameTipBaseActive(true);
			UIProxy.Inst.GameLoading_SetTABaseActive(false);
			UIProxy.Inst.GameLoading_SetStoryBaseActive(false);
			UIProxy.Inst.GameLoading_SetHeadingActive(false);

			UIProxy.Inst.GameLoading_SetGameTipImage01Active(false);
			UIProxy.Inst.GameLoading_SetGameTipImage02Active(false);
			UIProxy.Inst.GameLoading_SetGameTipImage03Active(false, 0);

			UIProxy.Inst.GameLoading_SetGameTipImage01TVActive(false);
			UIProxy.Inst.GameLoading_SetGameTipImage02TVActive(false);
			UIProxy.Inst.GameLoading_SetGameTipImage03TVActive(false);

			int n = 0;

			if (num < SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length)
			{
				UIProxy.Inst.GameLoading_SetGameTipLabel("操作说明", SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips[num].tip);

				// Only the first three control tips show image 03, with variants 0, 3 and 2 for
				// num 0, 1 and 2.
				if (num == 0)
				{
					UIProxy.Inst.GameLoading_SetGameTipImage03Active(true, 0);
				}
				else if (num == 1)
				{
					UIProxy.Inst.GameLoading_SetGameTipImage03Active(true, 3);
				}
				else if (num == 2)
				{
					UIProxy.Inst.GameLoading_SetGameTipImage03Active(true, 2);
				}
			}
			else if (num >= SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length && num < (SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length))
			{
				n = num - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length;
				UIProxy.Inst.GameLoading_SetGameTipLabel("温馨提示", SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips[n].tip);


			}
			else if (num >= (SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length) &&
					 num < (SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length + SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length))
			{
				n = num - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.taTips.Length - SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.payTips.Length;
                UIProxy.Inst.GameLoading_SetGameTipLabel("游戏提示", SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips[n].tip);
				// Only the sixth game tip (n of 5) also shows images 01 and 02.
				if (n == 5)
				{
					UIProxy.Inst.GameLoading_SetGameTipImage01Active(true);
					UIProxy.Inst.GameLoading_SetGameTipImage02Active(true);
				}
			}
		}
	}

}
