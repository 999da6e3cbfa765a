// The game's stage panel of the old story screen UILogicStoryMenu, missing from src; written from its callers.
using UnityEngine;

/// <summary>
/// One stage panel: stars, a lock message, and the goal and reward of each star.
/// </summary>
public class StoryMenuData : MonoBehaviour
{
	/// <summary>
	/// Ordered like UILogicStoryMenu's Btns (unlock, download, race), and cast from the stage's
	/// state number.
	/// </summary>
	public enum LockMessage
	{
		NeedMoreStars,
		NeedDownload,
		None
	}

	public ChallengeType challengeType;

	/// <summary>
	/// Star sprites: 0 lit, 1 unlit.
	/// </summary>
	[SerializeField]
	private NGUISpriteChange[] m_stars = new NGUISpriteChange[0];
	/// <summary>
	/// One object per LockMessage, in its order; only the current one is shown.
	/// </summary>
	[SerializeField]
	private GameObject[] m_lockMsgs = new GameObject[0];
	/// <summary>
	/// Pass condition, current stars, and "/needed stars".
	/// </summary>
	[SerializeField]
	private UILabel[] m_lockLabels = new UILabel[0];
	/// <summary>
	/// Goal, reward and reward type of stars 1 to 3, at index star - 1.
	/// </summary>
	[SerializeField]
	private UILabel[] m_goals = new UILabel[0];
	[SerializeField]
	private UILabel[] m_rewards = new UILabel[0];
	[SerializeField]
	private NGUISpriteChange[] m_rewardTypes = new NGUISpriteChange[0];

	private LockMessage m_lockMsgType = LockMessage.None;

	public LockMessage LockMsgTyp { get { return m_lockMsgType; } }

	public void SetStars(int num)
	{
		for (int i = 0; i < m_stars.Length; i++)
		{
			m_stars[i].ChangeSprite(i < num ? 0 : 1);
		}
	}

	public void ShowLockMsgType(LockMessage type)
	{
		m_lockMsgType = type;
		for (int i = 0; i < m_lockMsgs.Length; i++)
		{
			m_lockMsgs[i].SetActive(i == (int)type);
		}
	}

	public void SetLockMessage(string condition, string curStars, string needStars)
	{
		string[] texts = { condition, curStars, needStars };
		for (int i = 0; i < m_lockLabels.Length && i < texts.Length; i++)
		{
			m_lockLabels[i].text = texts[i];
		}
	}

	public void SetGoalMsg(int star, string msg)
	{
		m_goals[star - 1].text = msg;
	}

	public void SetRewardMsg(int star, string msg)
	{
		m_rewards[star - 1].text = msg;
	}

	public void SetRewardType(int star, TypeOfPrice type)
	{
		m_rewardTypes[star - 1].ChangeSprite((int)type);
	}
}
