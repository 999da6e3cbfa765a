using UnityEngine;

/// <summary>
/// The tutorial of later races on stage 0 (added by StoryMode), shown through the
/// UIlogicNovice_Ingame_2 screen before the countdown. The screen's "next" button sends
/// "Novice_Ingame_2_GoToNextScene", which sends the cut scene's own message and moves to its next
/// dialog, then to the next cut scene. After the last one, while StoryMode still waits in
/// NoviceGuide, "noviceGuideAfterStart" starts the countdown (at once when the screen has no cut
/// scenes).
/// </summary>
public class Novice_Ingame_2 : SingletonMonoBehaviour<Novice_Ingame_2>
{
	private int m_SceneIdx = 0;

	void OnEnable()
	{
		Messenger.AddListener("Novice_Ingame_2_GoToNextScene", GoToNextScene);
		UIProxy.Inst.NOVICE_INGAME_2_AttachCallBackFunctions();
		UIProxy.Inst.NOVICE_INGAME_2_Initilize();
	}

	void OnDisable()
	{
		Messenger.RemoveListener("Novice_Ingame_2_GoToNextScene", GoToNextScene);
		UIProxy.Inst.NOVICE_INGAME_2_UnattachCallBackFunctions();
	}

	public void ShowIngameNoviceGuide(bool isShow)
	{
		if (isShow && UIProxy.Inst.NOVICE_INGAME_2_GetCutSceneNum() == 0)
		{
			AfterCutScenes();
			return;
		}
		UIProxy.Inst.NOVICE_INGAME_2_ShowCutScene(m_SceneIdx, isShow);
	}

	void GoToNextScene()
	{
		string msg = UIProxy.Inst.NOVICE_INGAME_2_GetCutSceneCurBroadcastMsg(m_SceneIdx);
		if (msg != string.Empty)
		{
			Messenger.Broadcast(msg);
		}
		if (!UIProxy.Inst.NOVICE_INGAME_2_GotoNextDialog(m_SceneIdx))
		{
			UIProxy.Inst.NOVICE_INGAME_2_ShowCutScene(m_SceneIdx, false);
			if (m_SceneIdx + 1 < UIProxy.Inst.NOVICE_INGAME_2_GetCutSceneNum())
			{
				m_SceneIdx += 1;
				UIProxy.Inst.NOVICE_INGAME_2_ShowCutScene(m_SceneIdx, true);
			}
			else
			{
				AfterCutScenes();
			}
		}
	}

	void AfterCutScenes()
	{
		StoryMode storyMode = GetComponent<StoryMode>();
		if (storyMode != null && storyMode.m_modeType == StoryMode.StoryMode_Type.NoviceGuide)
		{
			Messenger.Broadcast("noviceGuideAfterStart");
		}
	}
}
