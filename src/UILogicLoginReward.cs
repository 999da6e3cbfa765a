/*
 * Presents the login-reward window: Init builds one LoginRewardData per reward object by finding
 * its child widgets, restarts the window's timeline and binds the buttons. Callers then fill
 * labels and sprites by reward index and switch each reward's visual state through its timeline
 * jump behaviour. Clicking the get button or the active reward broadcasts ClickLoginReward, and
 * the got and close buttons broadcast CloseLoginReward, so other listeners drive the flow;
 * SetButtonWord(false) rebinds all of them to UC.Wait. Init must run before any index setter,
 * since the rewards array starts empty.
 */
using UnityEngine;

public class UILogicLoginReward : UILogicBase
{
	/// <summary>
	/// Fixed at eight slots and filled by Init from rewardObj in the same order; until Init runs
	/// every entry is null.
	/// </summary>
	private LoginRewardData[] rewards = new LoginRewardData[8];

	[SerializeField] private NGUISpriteChange motorName;
	
	public enum LoginRewardState
	{
		Normal = 0,
		Bright = 1,
	}
	
	[SerializeField] private GameObject[] rewardObj;

	[SerializeField] private GameObject getButton;
	
	[SerializeField] private GameObject gotButton;
	
	[SerializeField] private GameObject closeButton;
	
	[SerializeField] private Transform m_ConfirmBtnPos;
	
	[SerializeField] private GameObject backGround;
	
	void OnEnable()
	{
		base.OnEnable();
	}
	
	void OnDisable()
	{
		base.OnDisable();
	}
	
	void Update()
	{

	}

	public void SetDay(int index ,string name)
	{
		rewards[index].number1.text = name;
	}
	
	public void SetPic(int index, int picIndex)
	{
		rewards[index].pic.ChangeSprite(picIndex);
	}
	
	/// <summary>
	/// Index 0 shows only the get button, 1 only the got button, and any other value hides both.
	/// </summary>
	public void SetConfirmBtnWord(int index)
	{
		getButton.SetActive(index == 0);
		gotButton.SetActive(index == 1);
	}
	
	public void SetButtonWord(bool active)
	{
		if(active)
		{
			UIEventListener.Get(getButton.transform.Find("bg_on").gameObject).onClick = IGotIt;
			UIEventListener.Get(gotButton.transform.Find("bg_on").gameObject).onClick = CloseWindow;
			UIEventListener.Get (closeButton).onClick = CloseWindow;
		}
		else
		{
			// Passing -1 matches no reward, so every reward object's click is set to UC.Wait.
			SetPicButtonActive(-1);
			UIEventListener.Get(getButton.transform.Find("bg_on").gameObject).onClick = UC.Wait;
			UIEventListener.Get(gotButton.transform.Find("bg_on").gameObject).onClick = UC.Wait;
			UIEventListener.Get (closeButton).onClick = UC.Wait;
		}
	}
	
	/// <summary>
	/// Exactly the reward at index gets the IGotIt handler and all others get UC.Wait; an index
	/// outside rewardObj leaves none of them on IGotIt.
	/// </summary>
	public void SetPicButtonActive(int index)
	{
		for(int i = 0; i < rewardObj.Length; i++)
		{
			if(i == index)
			{
				UIEventListener.Get(rewardObj[i]).onClick = IGotIt;
			}
			else
			{
				UIEventListener.Get(rewardObj[i]).onClick = UC.Wait;
			}
		}
	}
	
	public void SetReward1Label(int index, string text)
	{
		// The null check matters for index 7, whose labels and picture Init never looks up.
		if(rewards[index].number1 != null)
		{
			rewards[index].number1.text = text;
		}
	}
	
	public void SetReward1Name(int index, string text)
	{
		if(rewards[index].name != null)
		{
			rewards[index].name.text = text;
		}
	}
	
	public void SetReward2Label(int index, string text)
	{
		if(rewards[index].number2 != null)
		{
			rewards[index].number2.text = text;
		}
	}
	
	public void SetOriginal(int index)
	{
		// The five state setters differ only in the first JumpOther argument: 0 here, 1 for
		// SetBright, 3 and 4 for the two dark setters and 2 for PlayDarkChecked.
		rewardObj[index].transform.GetTimeLineJumpBehavior().JumpOther(0, 0);
	}
	
	public void SetBright(int index)
	{
		rewardObj[index].transform.GetTimeLineJumpBehavior().JumpOther(1, 0);
	}
	
	public void SetDarkUnChecked(int index)
	{
		rewardObj[index].transform.GetTimeLineJumpBehavior().JumpOther(3, 0);
	}
	
	public void SetDarkChecked(int index)
	{
		rewardObj[index].transform.GetTimeLineJumpBehavior().JumpOther(4, 0);
	}
	
	public void PlayDarkChecked(int index)
	{
		rewardObj[index].transform.GetTimeLineJumpBehavior().JumpOther(2, 0);
	}
	
	public void SetSeventhDayMortor(bool enable)
	{
		rewardObj[6].SetActive(!enable);
	}
	
	public void SetSeventhDayMortorPic(int idx)
	{
		// Shifts the incoming number down by one and clamps at 0, so 3 selects sprite 2 while 1
		// and 0 both select sprite 0; the same index drives the reward picture and the motor name
		// sprite.
		idx = idx - 1 >= 0 ? idx - 1 : 0;
		if(rewards[7].pic != null)
		{
			rewards[7].pic.ChangeSprite(idx);
		}
		motorName.ChangeSprite(idx);
	}
	
	public void Init()
	{
		for(int i = 0; i < rewardObj.Length; i++)
		{
			rewards[i] = new LoginRewardData();
			// Entry 7 only gets its Select and Symbol objects; its label and picture fields stay
			// null.
			if(i != 7)
			{
				rewards[i].number2			= rewardObj[i].transform.Find("Label").GetUILabel();
				rewards[i].name				= rewardObj[i].transform.Find("Item_All/Label").GetUILabel();
				rewards[i].number1			= rewardObj[i].transform.Find("Item_All/Money").GetUILabel();
				rewards[i].pic				= rewardObj[i].transform.Find("Item_All/Item").GetSpriteChange();
				// The first number label starts hidden on every entry except 7.
				rewards[i].number1.gameObject.SetActive(false);
			}
			rewards[i].brightState		= rewardObj[i].transform.Find("Select").gameObject;
			rewards[i].checkMark		= rewardObj[i].transform.Find("Symbol").gameObject;
		}
		// Rewinds the window's own timeline before playing, so each Init replays it from the
		// start.
		transform.GetTimeLine().GotoAndStop(0);
		transform.GetTimeLine().Play(0f);
		SetButtonWord(true);
	}

	void IGotIt(GameObject button)
	{
		Messenger.Broadcast("ClickLoginReward");
	}
	
	void CloseWindow(GameObject button)
	{
		Messenger.Broadcast("CloseLoginReward");
	}

	public Vector3 GetConfirmButtonPosition()
	{
		return m_ConfirmBtnPos.transform.position;
	}

	private class LoginRewardData
	{
		public UILabel			name;
		public UILabel			number1;
		public NGUISpriteChange pic;
		public UILabel			number2;
		public GameObject		brightState;
		public GameObject		checkMark;
	}
}
