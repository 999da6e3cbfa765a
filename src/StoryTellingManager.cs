// The game's story-teller driver on the parent of UIGeneralUnit's story-teller window, missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// Shows the NPC dialogue window for PlayerRunTimeData.CurrentTalk: on "ShowStoryTeller"(true)
/// (the race), and on its own when the menu queues a new talk. EnableTelling false (auto test)
/// keeps the window shut.
/// </summary>
public class StoryTellingManager : MonoBehaviour
{
	private bool m_enableTelling = true;
	private StoryTellingConfig.CShortTalking m_shownTalk;

	public bool EnableTelling
	{
		get { return m_enableTelling; }
		set { m_enableTelling = value; }
	}

	void OnEnable()
	{
		Messenger.AddListener<bool>("ShowStoryTeller", ShowStoryTeller);
	}

	void OnDisable()
	{
		Messenger.RemoveListener<bool>("ShowStoryTeller", ShowStoryTeller);
	}

	void Update()
	{
		StoryTellingConfig.CShortTalking talk = SingletonClass<PlayerRunTimeData>.Singleton.CurrentTalk;
		if (talk != null && talk != m_shownTalk)
		{
			ShowStoryTeller(true);
		}
	}

	private void ShowStoryTeller(bool isShow)
	{
		if (isShow && !m_enableTelling)
		{
			return;
		}
		if (isShow)
		{
			m_shownTalk = SingletonClass<PlayerRunTimeData>.Singleton.CurrentTalk;
		}
		SingletonMonoBehaviour<UIStartCameraManager>.Singleton.BookStoryTellerIsShowing = isShow;
		UIProxy.Inst.StoryTellerNPC_Show(isShow);
	}
}
