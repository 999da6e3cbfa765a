/*
 * Runs while the story note panel is open. OnEnable shows the panel, subscribes to the
 * "StoryNoteNextState" message, and reads the current story stage from GameConfig using
 * PlayerRunTimeData.CurStoryIndex. It then fills the reward, tip, scene-texture and money-stage
 * parts of the UI. If the stage's course data has not been downloaded, it starts a download check.
 * NextState repeats that download check before moving the menu on, and OnDisable undoes the
 * subscription and hides the panel.
 */
using UnityEngine;

public class StoryNote : MonoBehaviour {
	// Use this for initialization
	void OnEnable() {
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.StoryNote.SetActive(true);
		
		Messenger.AddListener("StoryNoteNextState", NextState);
		
		// The same CurStoryIndex later selects the player's own progress entry in
		// PlayerData2.Storys, so config and progress stay paired by index.
		ChallengeConfig.Stage s = SingletonClass<GameConfig>.Singleton.Story.stage[SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex];
		UIProxy.Inst.StoryNote_SetRewardInfo(
			s.conditions.threeStar.conditionMsg,
			s.conditions.threeStar.rewardNum.ToString(),
			
			s.conditions.twoStar.conditionMsg,
			s.conditions.twoStar.rewardNum.ToString(),
			
			s.conditions.oneStar.conditionMsg,
			s.conditions.oneStar.rewardNum.ToString(),
			
			SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.storyTips[(int)s.type].goal,
			SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.storyTips[(int)s.type].tip,
			
			"首次三星 +     " + s.threeStarsPassBonus,
			
			ChallengeConfig.TypeInChinese[(int)s.type],
			s.type
		);
		// Each scene takes two texture slots, one per direction value. For example, scene 3 with
		// direction 1 gives texture index 7.
		UIProxy.Inst.StoryNote_SetSceneTexture((int)s.scene * 2 + (int)s.direction);
		UIProxy.Inst.StoryNote_Init();
		
		// check if need to show money stage warning
		int storyIdx = SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex;
		PlayerStage ps = SingletonClass<PlayerData2>.Singleton.Storys[storyIdx];
		// The money-stage label is shown only when m_requiringCDSecondTime is positive. Zero or a
		// negative value hides it.
		bool usingMoneyStage = ps.m_requiringCDSecondTime > 0;
		UIProxy.Inst.StoryNote_ShowMoneyStageLabel(usingMoneyStage);

		// check if the course is there
		if(s.scene != _E_TRACK_SCENE.BEGINNING && !SingletonClass<PlayerData2>.Singleton.DownloadFlags[(int)s.scene-1]) {
			SingletonMonoBehaviour<SRMGameClient>.Singleton.CheckDownloadStageData(true);
		}
	}
	
	void OnDisable() {
		Messenger.RemoveListener("StoryNoteNextState", NextState);
		
		// Unity's bool conversion is false once the object is destroyed, so the panel is hidden
		// only while UIMenuUnit still exists.
		if(SingletonMonoBehaviour<UIMenuUnit>.Singleton) {
			SingletonMonoBehaviour<UIMenuUnit>.Singleton.StoryNote.SetActive(false);
		}
	}
	
	void NextState() {
		ChallengeConfig.Stage s = SingletonClass<GameConfig>.Singleton.Story.stage[SingletonClass<PlayerRunTimeData>.Singleton.CurStoryIndex];
		// While course data is missing, pressing next only starts the download check and resets
		// the next-step button. The menu state stays unchanged.
		if(s.scene != _E_TRACK_SCENE.BEGINNING && !SingletonClass<PlayerData2>.Singleton.DownloadFlags[(int)s.scene-1]) {
			SingletonMonoBehaviour<SRMGameClient>.Singleton.CheckDownloadStageData(true);
			UIProxy.Inst.StoryNote_ResetNextStepBtn();
			return;
		}
		
		// This transition is reached only once the course is present, or when the stage is
		// BEGINNING.
		SingletonMonoBehaviour<MenuCore>.Singleton.GoToState(MenuCore.State.StoryPlazaCar, 0.2f, false);
	}
}
