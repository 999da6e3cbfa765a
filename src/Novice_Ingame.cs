using UnityEngine;

/// <summary>
/// The tutorial of the first race on stage 0 (added by StoryMode), shown through the
/// UIlogicNovice_Ingame screen. ShowIngameNoviceGuide opens the first cut scene before the
/// countdown; the screen's "next" button sends "Novice_Ingame_GoToNextScene", which sends the cut
/// scene's own message and moves to its next dialog or closes it. Each tutorial trigger on the
/// track (ColliderTrigger) opens the next cut scene through MoveIngameNoviceGuide. When a cut
/// scene closes while StoryMode still waits in NoviceGuide, "noviceGuideAfterStart" starts the
/// countdown (at once when the screen has no cut scenes). StoryMode leaves the end of this first
/// race to the tutorial: once the player has finished (won or lost), the race exits three seconds
/// later, and RaceCore runs it again with the better bike and props.
/// </summary>
public class Novice_Ingame : SingletonMonoBehaviour<Novice_Ingame>
{
	private int m_SceneIdx = 0;
	private bool m_ending = false;

	void Update()
	{
		RaceData.RaceResult result = SingletonClass<RaceData>.Singleton.m_result;
		if (!m_ending && (result == RaceData.RaceResult.Win || result == RaceData.RaceResult.Lose))
		{
			m_ending = true;
			Invoke("EndFirstRace", 3.0f);
		}
	}

	void EndFirstRace()
	{
		SingletonMonoBehaviour<RaceCore>.Singleton.RaceState = RaceCore.State.Exit;
	}

	void OnEnable()
	{
		Messenger.AddListener("Novice_Ingame_GoToNextScene", GoToNextScene);
		UIProxy.Inst.NOVICE_INGAME_AttachCallBackFunctions();
		UIProxy.Inst.NOVICE_INGAME_Initilize();
	}

	void OnDisable()
	{
		Messenger.RemoveListener("Novice_Ingame_GoToNextScene", GoToNextScene);
		UIProxy.Inst.NOVICE_INGAME_UnattachCallBackFunctions();
	}

	public void ShowIngameNoviceGuide(bool isShow)
	{
		if (isShow && UIProxy.Inst.NOVICE_INGAME_GetCutSceneNum() == 0)
		{
			AfterCutScene();
			return;
		}
		UIProxy.Inst.NOVICE_INGAME_ShowCutScene(m_SceneIdx, isShow);
	}

	/// <summary>
	/// Opens the next cut scene, if there is one left.
	/// </summary>
	public void MoveIngameNoviceGuide(bool isMove)
	{
		if (isMove && m_SceneIdx + 1 < UIProxy.Inst.NOVICE_INGAME_GetCutSceneNum())
		{
			m_SceneIdx += 1;
			UIProxy.Inst.NOVICE_INGAME_ShowCutScene(m_SceneIdx, true);
		}
	}

	void GoToNextScene()
	{
		string msg = UIProxy.Inst.NOVICE_INGAME_GetCutSceneCurBroadcastMsg(m_SceneIdx);
		if (msg != string.Empty)
		{
			Messenger.Broadcast(msg);
		}
		if (!UIProxy.Inst.NOVICE_INGAME_GotoNextDialog(m_SceneIdx))
		{
			UIProxy.Inst.NOVICE_INGAME_ShowCutScene(m_SceneIdx, false);
			AfterCutScene();
		}
	}

	void AfterCutScene()
	{
		StoryMode storyMode = GetComponent<StoryMode>();
		if (storyMode != null && storyMode.m_modeType == StoryMode.StoryMode_Type.NoviceGuide)
		{
			Messenger.Broadcast("noviceGuideAfterStart");
		}
	}
}
