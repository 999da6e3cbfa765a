/*
 * Fills a profile panel and turns its button clicks into Messenger broadcasts. The setters find
 * labels by child path under m_profile and write formatted text into them. OnEnable swaps the
 * sibling bottom background to its profile variant and wires click handlers, and OnDisable swaps
 * it back. Update checks the gift-code label every frame and shows either the send button or the
 * disabled one. Init sets the player picture from the current suit, then calls GotoAndStop(0) and
 * Play(0f) on the object that UC.GetTimeLine returns.
 */
using UnityEngine;

public class UILogicProfile : UILogicBase
{
    [SerializeField]
    public GameObject m_profile;
    [SerializeField]
    public GameObject m_giftCodeSenderBtn;
    [SerializeField]
    public GameObject m_giftCodeCantSenderBtn;
    [SerializeField]
    public UILabel m_giftCodeLabel;

    [SerializeField]
    public UIInput m_giftInput;

    [SerializeField]
    UILabel m_account;
    [SerializeField]
    public GameObject  modify_phone;
    [SerializeField]
    public GameObject modify_name;

    [SerializeField]
    NGUISpriteChange m_playerPic;

    // Use this for initialization
    void Awake()
    {
        base.Awake();
    }

    public void Init()
    {
        m_playerPic.ChangeSprite(SingletonClass<PlayerData2>.Singleton.CurSuit);
        // Calling GotoAndStop(0) before Play(0f) makes each Init start from the first frame.
        UC.GetTimeLine(transform).GotoAndStop(0);
        UC.GetTimeLine(transform).Play(0f);
    }

    public void OnEnable()
    {
        base.OnEnable();

		// These paths are relative to the parent, so this panel must sit beside a UIBottom
		// hierarchy, or FindChild returns null and SetActive throws.
		transform.parent.FindChild("UIBottom/Panel/BG").gameObject.SetActive(false);
		transform.parent.FindChild("UIBottom/Panel/Profile_BG").gameObject.SetActive(true);
		
        // Handlers are assigned with = rather than +=, so enabling the panel again replaces them
        // instead of adding duplicates.
        UIEventListener.Get(m_giftCodeSenderBtn).onClick = ClickSendCode;

        UIEventListener.Get(modify_phone).onClick = m_modifyphone;
        UIEventListener.Get(modify_name).onClick = m_modifyname;
	}

	public void OnDisable()
	{
		base.OnDisable();
		
		transform.parent.FindChild("UIBottom/Panel/BG").gameObject.SetActive(true);
		transform.parent.FindChild("UIBottom/Panel/Profile_BG").gameObject.SetActive(false);
	}

    private void ClickSendCode(GameObject button)
    {
        // The code is read from the label, not the input. Both are cleared afterward, so Update
        // shows the disabled button on the next frame.
        string giftCode = m_giftCodeLabel.text;
        Messenger.Broadcast("ClickSendGiftCode", giftCode);

        m_giftInput.value = string.Empty;
        m_giftCodeLabel.text = string.Empty;

    }

    public void SetPlayerName(string name)
    {
        Transform trans = m_profile.transform.FindChild("Player/PlayerName");
        // Transform converts to false when null, so a missing child leaves the label unchanged.
        if (trans)
        {
            UILabel playerNameLabel = trans.gameObject.GetComponent<UILabel>();
            playerNameLabel.text = name;
        }
    }

    public void SetPhoneNumber(string number)
    {
        Transform trans = m_profile.transform.FindChild("Phone/PhoneNumber");
        if (trans)
        {
            UILabel playerNameLabel = trans.gameObject.GetComponent<UILabel>();
            playerNameLabel.text = number;
        }
    }

    public void SetGetTotalMotorNum(int curNum, int totalNum)
    {
        Transform trans = m_profile.transform.FindChild("NumMotor/TotalMotor");
        if (trans)
        {
            UILabel lable = trans.gameObject.GetComponent<UILabel>();
            lable.text = curNum.ToString();
        }
    }

    public void SetGetTotalStarNum(int curNum, int totalNum)
    {
        Transform trans = m_profile.transform.FindChild("Star/TotalStar");
        if (trans)
        {
            UILabel lable = trans.gameObject.GetComponent<UILabel>();
            // For example, 12 and 30 give "12 / 30".
            lable.text = curNum.ToString() + " / " + totalNum.ToString();
        }
    }

    public void SetTotalDistance(int distance)
    {
        Transform trans = m_profile.transform.FindChild("Distance/TotalDistance");
        if (trans)
        {
            UILabel lable = trans.gameObject.GetComponent<UILabel>();
            // For example, 5 gives "5 公里".
            lable.text = distance.ToString() + " 公里";
        }
    }

    public void SetAccount(string account)
    {

        // For example, "abc" gives "ID: abc".
        m_account.text = "ID: " + account;
    }
    public void m_modifyname(GameObject button)
    {
        Messenger.Broadcast("ClickModifyName", true);
    }

    public void m_modifyphone(GameObject button)
    {
        Messenger.Broadcast("ClickModifyPhone", true);
    }

	// Update is called once per frame
	void Update () {
	// Both null and empty text count as no code. In every case exactly one of the two buttons ends
	// up active.
	if (m_giftCodeLabel.text == null || m_giftCodeLabel.text == string.Empty)
	{
	    m_giftCodeCantSenderBtn.SetActive(true);
	    m_giftCodeSenderBtn.SetActive(false);
	} else
	{
	    m_giftCodeCantSenderBtn.SetActive(false);
	    m_giftCodeSenderBtn.SetActive(true);
	}
	}
}
