/*
 * Drives a scrollable mission list whose rows are the children of m_grids, each addressed by a
 * 1-based index so that row idx is child idx-1. SetAllMissionShow runs first: it shows, hides or
 * clones rows to match the mission count and restarts the page timeline. The per-row setters then
 * fill in text, icon, check mark and the button area. Each row's button area has three
 * alternatives, Progress, Receive and Sprite, and SetProgress, SetToProgressBar, SetToRecieveBtn
 * and ClickButton switch between them. SetScrollViewCenterTo moves the scroll view with a spring
 * that uses the center-on-child component's strength.
 */
using System;
using UnityEngine;

public class UILogicMissionPage : UILogicBase
{
	/// <summary>
	/// Values are passed straight to NGUISpriteChange.ChangeSprite as sprite indices, so the
	/// numbers matter more than the declaration order; INCREASE_BOOST_COUNT is -1 and SetIcon only
	/// warns about it.
	/// </summary>
	public enum IconType
	{
		START_ACCELERATION = 0,
		BOOST_ENHANCED = 1,
		INCREASE_BOOST_COUNT = -1,
		ACCELERATION_ENHANCED = 3,
		MONEY = 4,
		HEART = 5,
		PROTECTIVE_COVER = 2
	}

	[SerializeField]
	public GameObject m_grids;

	[SerializeField]
	public GameObject m_amount;

	[SerializeField]
	private UIPanel m_panel;

	[SerializeField]
	private BoxCollider m_scrollBarCollider;

	[SerializeField]
	private UISprite m_foreground;

	[SerializeField]
	private UIScrollView mScrollView;

	[SerializeField]
	private UICenterOnChild mCenterOnChild;

	[SerializeField]
	private UIGrid mUIGrid;

	/// <summary>
	/// Collider auto-resize is turned off once at startup, so the scroll bar foreground keeps its
	/// current box collider size.
	/// </summary>
	private void Awake()
	{
		base.Awake();
		CancelScrollBarAutoResize();
	}

	private void OnEnable()
	{
		base.OnEnable();
	}

	private void OnDisable()
	{
		base.OnDisable();
	}

	public void RefreshThePanel()
	{
		m_panel.Refresh();
	}

	public void SetAllMissionShow(int missionNum)
	{
		// Rows beyond missionNum are hidden; with 5 children and missionNum 3, rows 1-3 show and
		// rows 4-5 hide.
		for (int i = 1; i <= m_grids.transform.childCount; i++)
		{
			if (i <= missionNum)
			{
				SetMissionShow(i, true);
			}
			else
			{
				SetMissionShow(i, false);
			}
		}
		// Missing rows are cloned from the first child, which the loop above has just activated,
		// so the clones start visible. With 3 children and missionNum 5, this creates "*t_04" and
		// "*t_05".
		if (missionNum > m_grids.transform.childCount)
		{
			GameObject gameObject = m_grids.transform.GetChild(0).gameObject;
			int childCount = m_grids.transform.childCount;
			for (int j = 1; j <= missionNum - childCount; j++)
			{
				GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject);
				int num = childCount + j;
				gameObject2.name = ((num < 10) ? ("*t_0" + num.ToString()) : ("*t_" + num.ToString()));
				// Setting transform.parent keeps the world transform, so local position, scale and
				// rotation are reset afterwards to start the clone at the grid's origin with unit
				// scale.
				gameObject2.transform.parent = m_grids.transform;
				gameObject2.transform.localPosition = Vector3.zero;
				gameObject2.transform.localScale = Vector3.one;
				gameObject2.transform.localRotation = Quaternion.identity;
			}
		}
		// The page timeline is rewound to frame 0 before playing, so the intro replays on every
		// refresh.
		UC.GetTimeLine(base.transform).GotoAndStop(0);
		UC.GetTimeLine(base.transform).Play();
	}

	public void SetMissionShow(int idx, bool isShow)
	{
		Transform child = m_grids.transform.GetChild(idx - 1);
		child.gameObject.SetActive(isShow);
	}

	public void SetCheckBox(int idx, bool isReceive)
	{
		Transform child = m_grids.transform.GetChild(idx - 1);
		// isReceive only toggles the check sprite's visibility; a row without the check box logs
		// an error instead of throwing.
		Transform transform = child.FindChild("Check Box/Check_01");
		if ((bool)transform)
		{
			UISprite component = transform.GetComponent<UISprite>();
			component.enabled = isReceive;
		}
		else
		{
			Debuger.LogError("CheckBox not found");
		}
	}

	public void SetMissionContent(int idx, string text)
	{
		Transform child = m_grids.transform.GetChild(idx - 1);
		Transform transform = child.FindChild("Label");
		if ((bool)transform)
		{
			UILabel component = transform.gameObject.GetComponent<UILabel>();
			component.text = text;
		}
	}

	public void SetRewardLabel(int idx, string text)
	{
		Transform child = m_grids.transform.GetChild(idx - 1);
		Transform transform = child.FindChild("RewardLabel");
		if ((bool)transform)
		{
			UILabel component = transform.gameObject.GetComponent<UILabel>();
			component.text = text;
		}
	}

	public void SetIcon(int idx, IconType num)
	{
		// The -1 value is still forwarded to ChangeSprite after the warning.
		if (num == IconType.INCREASE_BOOST_COUNT)
		{
			UnityEngine.Debug.LogWarning(" INCREASE_BOOST_COUNT icon is invalid");
		}
		Transform child = m_grids.transform.GetChild(idx - 1);
		Transform transform = child.FindChild("Icon/Sprite");
		if ((bool)transform)
		{
			NGUISpriteChange component = transform.GetComponent<NGUISpriteChange>();
			component.ChangeSprite((int)num);
		}
	}

	public void SetTotalAchieveNum(int curNum, int totalNum)
	{
		Transform transform = m_amount.transform.FindChild("ProgressLabel");
		if ((bool)transform)
		{
			UILabel component = transform.GetComponent<UILabel>();
			component.text = curNum.ToString() + "/" + totalNum.ToString();
		}
	}

	public void SetProgress(int idx, int curProgress, int totalProgress)
	{
		Transform child = m_grids.transform.GetChild(idx - 1);
		// The progress bar is shown, and the claimed marker and receive button are hidden.
		child.FindChild("Button/Progress").gameObject.SetActive(true);
		child.FindChild("Button/Sprite").gameObject.SetActive(false);
		child.FindChild("Button/Receive").gameObject.SetActive(false);
		UISprite component = child.FindChild("Button/Progress/Normal").gameObject.GetComponent<UISprite>();
		UILabel component2 = child.FindChild("Button/Progress/Label").gameObject.GetComponent<UILabel>();
		if ((bool)component && (bool)component2)
		{
			// Both counts are cast to float, so the fill is a real ratio and not an integer
			// division; 3 of 10 gives 0.3 and the label "3/10".
			component.fillAmount = (float)curProgress / (float)totalProgress;
			component2.text = curProgress.ToString() + "/" + totalProgress.ToString();
		}
	}

	public void SetToRecieveBtn(int idx, bool isReceive)
	{
		Transform child = m_grids.transform.GetChild(idx - 1);
		// Receive is shown first; for an already claimed row it is then swapped for the Sprite
		// marker, leaving neither progress nor receive visible.
		child.FindChild("Button/Receive").gameObject.SetActive(true);
		child.FindChild("Button/Progress").gameObject.SetActive(false);
		if (isReceive)
		{
			child.FindChild("Button/Sprite").gameObject.SetActive(true);
			child.FindChild("Button/Receive").gameObject.SetActive(false);
		}
		else
		{
			// Assigning onClick replaces any earlier handler, so refreshing a row repeatedly binds
			// ClickButton only once.
			UIEventListener.Get(child.FindChild("Button/Receive").gameObject).onClick = ClickButton;
			child.FindChild("Button/Sprite").gameObject.SetActive(false);
			child.FindChild("Button/Receive").gameObject.SetActive(true);
		}
	}

	public void SetToProgressBar(int idx)
	{
		Transform child = m_grids.transform.GetChild(idx - 1);
		child.FindChild("Button/Receive").gameObject.SetActive(false);
		child.FindChild("Button/Progress").gameObject.SetActive(true);
		child.FindChild("Button/Sprite").gameObject.SetActive(false);
	}

	public void ClickButton(GameObject button)
	{
		// The click is broadcast before the row switches itself to the claimed state. The end
		// result matches SetToRecieveBtn with isReceive true.
		Messenger.Broadcast("ClickRecieveBtn", button);
		button.transform.parent.FindChild("Progress").gameObject.SetActive(false);
		button.transform.parent.FindChild("Sprite").gameObject.SetActive(true);
		button.SetActive(false);
	}

	public void SetScrollViewCenterTo(int targetIndex)
	{
		// Target y is cellHeight times targetIndex with no offset; a 100-unit cell and index 2
		// move the view to y 200.
		Vector3 targetPos = new Vector3(mScrollView.transform.localPosition.x, 1f * (float)mUIGrid.cellHeight * (float)targetIndex, mScrollView.transform.localPosition.z);
		SpringPanel.Begin(mScrollView.gameObject, targetPos, mCenterOnChild.springStrength);
	}

	public void CancelScrollBarAutoResize()
	{
		m_foreground.autoResizeBoxCollider = false;
	}
}
