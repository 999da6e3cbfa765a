/*
 * Drives the item (props) selection menu shown before a race, plus its PVP button. Each item has a
 * slot in mBtnItem that carries its selection animation, arrow, glow and "Limit" marker, and a
 * button in btn that shows either an owned count or a price. In game mode 1, ShowLimitUse checks
 * the current race content's constraint list, and a restricted item is switched off both in the
 * player's item data and on screen. Clicks go out as Messenger string broadcasts.
 * SetButtonEventEnable swaps those handlers for UC.Wait, and Init turns them back on and restarts
 * the animations.
 */
using UnityEngine;

public class UILogicPropsMenu : UILogicBase
{
	[SerializeField]
	private GameObject[] mBtnItem;
	[SerializeField]
	private UITimeLine mt_PVP;
	[SerializeField]
	private NGUISpriteChange m_PVP_CostIcon;
	[SerializeField]
	private UILabel m_PVP_CostText;
	[SerializeField]
	private Transform m_PVPBtnPosition;
	[SerializeField]
	private GameObject mBtnPVP;
	[SerializeField]
	private UITimeLine mt_Tip;
	[SerializeField]
	private GameObject[] btn;
	[SerializeField]
	private UILabel mHeartNum;

	[SerializeField]
	private UILabel mInstruction;
	
	void OnEnable()
	{
		base.OnEnable();
	}
	
	void OnDisable()
	{
		base.OnDisable();
	}

	// Use this for initialization
	void Start()
	{
	
	}
	
	public void Init()
	{
		// Handlers are rebound first, so a menu reopened after SetButtonEventEnable(false) becomes
		// clickable again.
		SetButtonEventEnable(true);
		UC.GetTimeLine(transform).GotoAndStop(0);//fix bug 星星的動畫沒有重置
		UC.GetTimeLine(transform).Play();
		ResetPVPButton();
	}

	public void SetPVPButton( int IconId , int Cost )
	{
		m_PVP_CostIcon.ChangeSprite( IconId );
		// Shows the bare number, e.g. 20 → "20", with no prefix, unlike the "x" heart count.
		m_PVP_CostText.text = "" + Cost;
	}
	
	public void ResetPVPButton()
	{
		// Rewinding before Play restarts the PVP animation from its first frame instead of
		// continuing where it stopped.
		mt_PVP.GotoAndStop( 0 );
		mt_PVP.Play();
	}

	public void PressedPVPButton()
	{
		// Plays on from the current frame without rewinding.
		mt_PVP.Play();
	}

	public void SetCostHeartNum( int num )
	{
		mHeartNum.text = "x" + num;
	}
	
	public void ShowLimitUse( PropsItemType _type ,int BuketID)
	{
		// The bucket button is re-enabled first, e.g. BuketID 2 → "Button_02", so a slot limited
		// earlier becomes usable if it is no longer restricted; the limited branch disables it
		// again.
		mBtnItem[(int)_type].transform.Find("move").Find("Button_0"+BuketID.ToString()).gameObject.GetComponent<BoxCollider>().enabled=true;
		if(SingletonClass<PlayerRunTimeData>.Singleton.CurGameMode == 1)//亂鬥模式無限制使用
		{
			RaceContent CurContent = SingletonMonoBehaviour<GlobalRaceReciever>.Singleton.m_ServerRaceContents.GetCurRaceContent();
			// Maps the item type to the code stored in the race's constraint list; a type not
			// listed stays -1 and counts as limited only if the list itself contains -1.
			int iLimit = -1;
			if(_type == PropsItemType.StartAcceleration)
				iLimit = 0;
			else if(_type == PropsItemType.AccelerationEnhanced)
				iLimit = 1;
			else if(_type == PropsItemType.IncreaseBoostCount)
				iLimit = 2;
			else if(_type == PropsItemType.BoostEnhanced)
				iLimit = 3;
			else if(_type == PropsItemType.ProtectiveCover)
				iLimit = 4;

			bool IsLimitProp = false;
			// Linear search; an empty constraint list means no item is limited.
			for(int i=0; i<CurContent.m_ConstraintItems.Count; i++)
			{
				if(iLimit == CurContent.m_ConstraintItems[i])
				{
					IsLimitProp = true;
					break;
				}
			}

			if(IsLimitProp)
			{
				if(_type == PropsItemType.StartAcceleration) { //起步加速
					// Clearing the flag in PlayerData2 removes the item from the player's choice,
					// not just from the display.
					SingletonClass<PlayerData2>.Singleton.Item.StartAcceleration = false;
					UC.GetSprite(mBtnItem[ 0 ].transform.Find("move").Find("Arrow")).enabled=false;
				} else if(_type == PropsItemType.AccelerationEnhanced) {    //加速強化
					SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhanced = false;
					UC.GetSprite(mBtnItem[ 1 ].transform.Find("move").Find("Arrow")).enabled=false;
				} else if(_type == PropsItemType.IncreaseBoostCount) {  //加次數
					SingletonClass<PlayerData2>.Singleton.Item.IncreaseBoostCount = false;
					UC.GetSprite(mBtnItem[ 100 ].transform.Find("move").Find("Arrow")).enabled=false;
				} else if(_type == PropsItemType.BoostEnhanced) { //噴射強化
					SingletonClass<PlayerData2>.Singleton.Item.BoostEnhanced = false;
					UC.GetSprite(mBtnItem[ 2 ].transform.Find("move").Find("Arrow")).enabled=false;
				} else if(_type == PropsItemType.ProtectiveCover) { //護罩
					SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCover = false;
					UC.GetSprite(mBtnItem[ 3 ].transform.Find("move").Find("Arrow")).enabled=false;
				}
				
				mBtnItem[(int)_type].transform.Find("move").Find("Button_0"+BuketID.ToString()).gameObject.GetComponent<BoxCollider>().enabled=false;
				mBtnItem[(int)_type].transform.Find("move").Find("Limit").gameObject.SetActive(true);
				// Rewinding the slot timeline to frame 0 stops any selection animation on the
				// now-blocked item.
				UC.GetTimeLine(mBtnItem[(int)_type].transform).GotoAndStop(0);
			}
			else
			{
				mBtnItem[ (int)_type ].transform.Find("move").Find("Limit").gameObject.SetActive(false);
			}
		}
		else
		{
			mBtnItem[ (int)_type ].transform.Find("move").Find("Limit").gameObject.SetActive(false);
		}
	}

	public void SetItemSelected( PropsItemType _type ,bool isSelect = true)
	{
        if(isSelect)
        {
            // Selecting restarts the slot animation from frame 0; deselecting only rewinds it to
            // frame 0 and holds there.
            UC.GetTimeLine(mBtnItem[ (int)_type ].transform).GotoAndStop(0);
            UC.GetTimeLine(mBtnItem[ (int)_type ].transform).Play();
        }
        else
            UC.GetTimeLine(mBtnItem[ (int)_type ].transform).GotoAndStop(0);

		// Glow, its alpha tween and the arrow are enabled only when isSelect is false, so they
		// mark an item that has not been chosen.
		UC.GetSprite(mBtnItem[ (int)_type ].transform.Find("move").Find("Check glow")).enabled=!isSelect;
		UC.GetTweenAlpha(mBtnItem[ (int)_type ].transform.Find("move").Find("Check glow")).enabled=!isSelect;
		UC.GetSprite(mBtnItem[ (int)_type ].transform.Find("move").Find("Arrow")).enabled=!isSelect;
	}
	
	public void SetAccelerationEnhancedNum( TypeOfPrice _type , int _sellingPrice , int _num )
	{
		// A count of zero or below shows the price instead of the owned amount.
		if( _num > 0 )
		{
			SetLabel( btn[ 1 ] , _num );		
		}
		else
		{
			SetMoney( btn[ 1 ] , _type , _sellingPrice );
		}
	}

	public void SetBoostEnhancedNum( TypeOfPrice _type , int _sellingPrice , int _num )
	{
		if( _num > 0 )
		{
			SetLabel( btn[ 2 ] , _num );
		}
		else
		{
			SetMoney( btn[ 2 ] , _type , _sellingPrice );
		}
	}

	public void SetIncreaseBoostCountNum( TypeOfPrice _type , int _sellingPrice , int _num )
	{
		if( _num > 0 )
		{
			SetLabel( btn[ 100 ] , _num );
		}
		else
		{
			SetMoney( btn[ 100 ] , _type , _sellingPrice );
		}
	}

	public void SetStartAccelerationNum( TypeOfPrice _type , int _sellingPrice , int _num )
	{
		if( _num > 0 )
		{
			SetLabel( btn[ 0 ] , _num );
		}
		else
		{
			SetMoney( btn[ 0 ] , _type , _sellingPrice );
		}
	}

	public void SetProtectiveCoverNum( TypeOfPrice _type , int _sellingPrice , int _num )
	{
		if( _num > 0 )
		{
			SetLabel( btn[ 3 ] , _num );
		}
		else
		{
			SetMoney( btn[ 3 ] , _type , _sellingPrice );
		}
	}

	private void SetLabel( GameObject _obj , int _num )
	{
		// Money is hidden before Label is shown, so only one of the two children is visible at a
		// time.
		_obj.transform.Find( "Money" ).gameObject.SetActive( false );
		Transform LabelTransform = _obj.transform.Find( "Label" );
		LabelTransform.gameObject.SetActive( true );
		// Pads to two digits: 5 → "X05", 12 → "X12".
		UC.GetUILabel( LabelTransform ).text = "X" + ( _num < 10 ? "0" : string.Empty ) + _num;
	}

	private void SetMoney( GameObject _obj , TypeOfPrice _type , int _num )
	{				
		Transform MoneyTransform = _obj.transform.Find( "Money" );
		MoneyTransform.gameObject.SetActive( true );
		// Text is the prefix returned by UC.PriceTypeToLabelEmotionString for the price type, then
		// the price, e.g. prefix + 300.
		UC.GetUILabel( MoneyTransform ).text = UC.PriceTypeToLabelEmotionString( _type , 1 ) + _num;
		_obj.transform.Find( "Label" ).gameObject.SetActive(false);
	}

	public void SetInstruction( string text )
	{
		mInstruction.text = text;
	}

	public void ItemStartAcceleration( GameObject button )
	{
		Messenger.Broadcast("ClickPropsItem1");
	}
	
	public void ItemAccelerationEnhance( GameObject button )
	{
		Messenger.Broadcast("ClickPropsItem2");
	}

	public void ItemIncreaseBoostCount( GameObject button )
	{
		Messenger.Broadcast("ClickPropsItem3");
	}

	public void ItemBoostEnhanced( GameObject button )
	{
		Messenger.Broadcast("ClickPropsItem4");
	}
	
	public void ItemProtectiveCover( GameObject button )
	{		
		Messenger.Broadcast("ClickPropsItem5");
	}
	
	public void PVP( GameObject button)
	{
		Messenger.Broadcast("ClickPropsPVP");
	}
	public void SetButtonEventEnable( bool enable )
	{
		if( enable )
		{			
			// The handlers ignore their GameObject argument; listeners subscribe by these event
			// strings, so renaming a string breaks its listener.
			UIEventListener.Get( mBtnPVP ).onClick = PVP;
			UIEventListener.Get( btn[ 0 ] ).onClick = ItemStartAcceleration ;
			UIEventListener.Get( btn[ 1 ] ).onClick = ItemAccelerationEnhance ;
			UIEventListener.Get( btn[ 2 ] ).onClick = ItemBoostEnhanced ;
			UIEventListener.Get( btn[ 3 ] ).onClick = ItemProtectiveCover ;
		}
		else
		{
			// Handlers are replaced with UC.Wait rather than cleared, so clicks still reach a
			// handler while the menu is locked.
			UIEventListener.Get( mBtnPVP ).onClick = UC.Wait;
			UIEventListener.Get( btn[ 0 ] ).onClick = UC.Wait ;
			UIEventListener.Get( btn[ 1 ] ).onClick = UC.Wait ;
			UIEventListener.Get( btn[ 2 ] ).onClick = UC.Wait ;
            UIEventListener.Get(btn[3]).onClick = UC.Wait ;
		}
	}
	
	public Vector3 GetPVPButtonPosition()
	{
		return m_PVPBtnPosition.transform.position;
	}
}
