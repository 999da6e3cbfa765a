/*
 * Runs the gift-package purchase popup. ShowGiftMenu displays a package's sale price. Buy looks up
 * the package chosen by CurrentGiftPackageID and pays in diamonds or through the cash path.
 * EnableGiftWhenBuy finishes a successful payment: it deducts the pending diamond cost, grants the
 * contents in CheckAlreadyHave, records and saves, then ConfirmBought marks the package bought and
 * refreshes the open menu. CanByPackage and m_curCost carry state from Buy to these callbacks, so
 * a purchase has to start in Buy.
 */
using UnityEngine;

public class UILogicGiftPopup : MonoBehaviour{
    [SerializeField]
    UITimeLine tl_giftMenuGoIn;
    [SerializeField]
    UIEventListener event_Buy;
    [SerializeField]
    UIEventListener event_Exit;
	[SerializeField]
	NGUINumberAssign m_Time_hour;
	[SerializeField]
	NGUINumberAssign m_Time_minute;
	[SerializeField]
	NGUINumberAssign m_Time_second;

	[SerializeField]
	NGUISpriteChange m_Motor;
	[SerializeField]
	NGUISpriteChange m_MotorAll;
	[SerializeField]
	NGUINumberAssign m_NowPrice;
	[SerializeField]
	NGUINumberAssign m_BonusGold;
	[SerializeField]
	UILabel m_Content;

	int m_payCashIdx = -1, m_payCashGoods;
	bool m_ConfirmCheckFirstPay = true;
	/// <summary>
	/// Diamonds to take on a successful payment; zero for cash packages and reset after every
	/// payment result.
	/// </summary>
	int m_curCost = 0;
	/// <summary>
	/// Package picked by the last Buy call, read later by EnableGiftWhenBuy and CheckAlreadyHave.
	/// </summary>
	GiftPackageConfig.PackageConfig CanByPackage;

	/// <summary>
	/// The listener exists only while the popup is enabled; "EnableGiftWhenBuy" is the same name
	/// Buy and OnConfirmDiamondNotEnough pass to PayCheckManager.
	/// </summary>
	void OnEnable()
	{
		Messenger.AddListener<bool>( "EnableGiftWhenBuy", EnableGiftWhenBuy );
	}
	void OnDisable()
	{
		Messenger.RemoveListener<bool>( "EnableGiftWhenBuy", EnableGiftWhenBuy );
	}
    public void RegistAllButtons()
    {
        RegistBuyBtn();
        RegistExitBtn();
    }
    void RegistBuyBtn()
    {
		event_Buy.onClick = Buy;
    }
    void RegistExitBtn()
    {
		event_Exit.onClick = Exit;
	}
    public void Buy(GameObject go)
    {
		// Record
		SingletonClass<GamePlayRecorder>.Singleton.RecorGiftClickConfirmCount( SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID, 1 );
		
		// A negative package ID means no package is chosen, so only the click is recorded.
		if(SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID >= 0 )
		{
			CanByPackage = SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[ SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID ];
			m_curCost = CanByPackage.m_OnSaleCost;

			if(CanByPackage.m_PriceType == TypeOfPrice.Diamond)
			{
				// With enough diamonds the purchase completes at once, without PayCheckManager.
				if(SingletonClass<PlayerData2>.Singleton.Diamond >= m_curCost )
				{
					EnableGiftWhenBuy( true );
				}
				else
				{
					// The confirm callback is set before the prompt opens so the player's answer
					// reaches OnConfirmDiamondNotEnough.
					UILogicPromptMsg.OnConfirm = OnConfirmDiamondNotEnough;
					UIProxy.Inst.Msg_ShowMsg(true, UILogicPromptMsg.PromptMsg.MSG_NO_DIAMOND );
				}
			}
			else if(CanByPackage.m_PriceType == TypeOfPrice.Cash)	// 現金
			{
				// Cash is not taken from diamonds, so the cost is zeroed before either completion
				// path runs.
				m_curCost = 0;
				if(CanByPackage.m_giftName == GiftName.FRESHMAN)	// 新手禮包
				{
					SingletonMonoBehaviour<PayCheckManager>.Singleton.DirectlyBuy( "EnableGiftWhenBuy", "新手礼包");
				}
				else if(CanByPackage.m_giftName == GiftName.MONTHCARD)	// 月卡
				{
					// The month card goes through its own pay item, then the gift manager
					// re-checks which packages are still offered; other cash gift names do nothing
					// here.
					UIProxy.Inst.Pay_OnClickMonthCardItem();
					GiftManager Gift_Controller = SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>();
					Gift_Controller.Init();
					Gift_Controller.CheckGift();
				}

			}
		}
    }

	void OnConfirmDiamondNotEnough(bool isConfirm)
	{
		// The callback is cleared first, and the prompt is closed whatever the answer.
		UILogicPromptMsg.OnConfirm = null;
		UIProxy.Inst.Msg_ShowMsg(false, UILogicPromptMsg.PromptMsg.MSG_COIN_NOT_ENOUGH);
		
		if(isConfirm)
		{

			// Requests the purchase with m_curCost, the full package price; if declined, m_curCost
			// stays set until the next Buy overwrites it.
			SingletonMonoBehaviour<PayCheckManager>.Singleton.CheckPay("EnableGiftWhenBuy", PayMenuConfig.GoodsType.Diamond, m_curCost, false );
			
		}
		
	}


	void EnableGiftWhenBuy(bool isSuccessPay )
	{
		if(isSuccessPay)
		{
			
			// Spend Money
			SingletonClass<PlayerData2>.Singleton.Diamond -= m_curCost;
			
			CheckAlreadyHave( );
			
			// Record
			SingletonClass<GamePlayRecorder>.Singleton.RecorGiftIsBuy( SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID, true );
			SingletonClass<GamePlayRecorder>.Singleton.RecordDiamondCostFromGift( CanByPackage.m_OnSaleCost );
			// The last gift name is stored as TOOLGIFT whichever package was bought.
			SingletonClass<PlayerData2>.Singleton.LastGiftName = GiftName.TOOLGIFT;
			SingletonClass<PlayerData2>.Singleton.Save();
			
			ConfirmBought();
		}
		else
		{
		}
		// Reset on success and failure alike, so a later callback starts from zero unless Buy sets
		// the cost again.
		m_curCost = 0;
	}

	void ConfirmBought()	// 确定购买
    {
		if(SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID >= 0 )
		{
			// The same ID indexes the config packages and the player's per-package state, so the
			// two arrays must line up.
			PlayerGift Player = SingletonClass<PlayerData2>.Singleton.PlayerDataGiftPackageState[SingletonClass<PlayerRunTimeData>.Singleton.CurrentGiftPackageID];

			Player.State = PlayerGift.PackageState.Bought;
			Player.Active = PlayerGift.PackageFirstShownInStage.Shown;

			// Only the first active menu among main menu, props menu and plaza gets its feedback.
			if(SingletonMonoBehaviour<UIMenuUnit>.Singleton.MainMenu.activeSelf )
			{
				SingletonMonoBehaviour<UIMenuUnit>.Singleton.NormalTips.SetActive( true );
				SingletonMonoBehaviour<UIMenuUnit>.Singleton.NormalTips.GetComponent<UITimeLine>().GotoAndStop( 0 );
				SingletonMonoBehaviour<UIMenuUnit>.Singleton.NormalTips.GetComponent<UITimeLine>().Play();
			}
			else if(SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsMenu.activeSelf )
			{
				SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsTips.SetActive( true );

				// Picks a tip by scaling Random.value by the tip count; with 5 tips and a value of
				// 0.42 the index is (int)2.1 = 2.
				int ranINT = (int)(Random.value * SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips.Length );
				UIProxy.Inst.Props_SetInstruction( SingletonClass<GameConfig>.Singleton.LoadingPageTipsConfig.gameTips[ ranINT ].tip );

				SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsTips.GetComponent<UITimeLine>().GotoAndStop( 0 );
				SingletonMonoBehaviour<UIMenuUnit>.Singleton.PropsTips.GetComponent<UITimeLine>().Play();
			}
			else if(SingletonMonoBehaviour<UIMenuUnit>.Singleton.Plaza.activeSelf )		// 車庫
			{
				GameObject target = SingletonMonoBehaviour<MenuCore>.GetSingleton().PlayerNode;
				// In the plaza the player's character is rebuilt, and the current state's car is
				// marked enabled when that state is a PlazaCar.
				Singleton<ModelGenerator>.Instance.ChangeCharacter(target, 0, SingletonClass<PlayerData2>.Singleton.CurChar);
				PlazaCar temp = SingletonMonoBehaviour<MenuCore>.Singleton.CurMonoState as PlazaCar;
				if( temp != null )
				{
					temp.MotorStatus = PlayerMotor.State.Enable;
				}
			}

			SingletonClass<PlayerData2>.Singleton.Save();
			
			// Check Is There Another Gift Can Be Buy
			GiftManager giftManager = SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>();	
			
			giftManager.Init();
			giftManager.CheckGift();

			Debuger.Log( "PlayerRunTimeData.Singleton.GoStoryBuyCar : " + SingletonClass<PlayerRunTimeData>.Singleton.GoStoryBuyCar );

			SingletonMonoBehaviour<UIMenuUnit>.Singleton.SetMainMenuPopOutStateNone();
		}
    }

	void CheckAlreadyHave()
	{
		// Coins are always added; suit and car IDs below zero mean the package grants none.
		SingletonClass<PlayerData2>.Singleton.Coin += CanByPackage.m_GivenMoney;
		if( CanByPackage.m_GivenSuitID >= 0 )
		{
			// The suit is unlocked at level 0 and equipped at once, with its first three
			// accessories becoming body, head and back wear, so any granted suit needs at least
			// three accessories.
			SingletonClass<PlayerData2>.Singleton.Suits[ CanByPackage.m_GivenSuitID ] = true;
            SingletonClass<PlayerData2>.Singleton.SuitsLv[CanByPackage.m_GivenSuitID] = 0;
            if (CanByPackage.m_GivenSuitID == 4)
            {
                UIProxy.Inst.TOP_RefreshTopMenuRedTip();
            }
            SingletonClass<GamePlayRecorder>.Singleton.RecordSuitStatus( CanByPackage.m_GivenSuitID, 1 );
			
			SingletonClass<PlayerData2>.Singleton.CurSuit = CanByPackage.m_GivenSuitID;
			SingletonClass<PlayerData2>.Singleton.CurCharData.CurBodyWear = SingletonClass<GameConfig>.Singleton.Plaza.suits[ SingletonClass<PlayerData2>.Singleton.CurSuit ].accessory[0].index;
			SingletonClass<PlayerData2>.Singleton.CurCharData.CurHeadWear = SingletonClass<GameConfig>.Singleton.Plaza.suits[ SingletonClass<PlayerData2>.Singleton.CurSuit ].accessory[1].index;
			SingletonClass<PlayerData2>.Singleton.CurCharData.CurBackWear = SingletonClass<GameConfig>.Singleton.Plaza.suits[ SingletonClass<PlayerData2>.Singleton.CurSuit ].accessory[2].index;
		}
        // Each valid car is enabled and recorded only if not yet owned, but always becomes
        // CurMotor, so the last valid ID in the list ends up selected.
        for (int i = 0; i < CanByPackage.m_GivenCarID.Length; i++)
        {
            if (CanByPackage.m_GivenCarID[i] >= 0)
            {
                if (SingletonClass<PlayerData2>.Singleton.Motors[CanByPackage.m_GivenCarID[i]].Status != PlayerMotor.State.Enable)
                {
                    SingletonClass<PlayerData2>.Singleton.Motors[CanByPackage.m_GivenCarID[i]].Status = PlayerMotor.State.Enable;
                    SingletonClass<GamePlayRecorder>.Singleton.RecordCarStatusAt(CanByPackage.m_GivenCarID[i], 0, SingletonClass<PlayerData2>.Singleton.TotalStar);
                }
                else
                {
                    PlazaConfig.VehicleRegion t_score = SingletonClass<GameConfig>.Singleton.Plaza.GetVehicle(CanByPackage.m_GivenCarID[i]);
                }
                SingletonClass<PlayerData2>.Singleton.CurMotor = CanByPackage.m_GivenCarID[i];
            }
        }
		// Item counts are added on top of what the player already holds.
		SingletonClass<PlayerData2>.Singleton.Item.StartAccelerationNum += CanByPackage.m_GivenStartAccelerationNum;
		SingletonClass<PlayerData2>.Singleton.Item.AccelerationEnhancedNum += CanByPackage.m_GivenAccelerationEnhancedNum;
		SingletonClass<PlayerData2>.Singleton.Item.BoostEnhancedNum += CanByPackage.m_GivenBoostEnhancedNum;
        SingletonClass<PlayerData2>.Singleton.Item.ProtectiveCoverNum += CanByPackage.m_GivenProtectiveCoverNum;
    }

    /// <summary>
    /// Refunds the price in diamonds or coins according to its price type; any other type only
    /// logs. The two methods below do the same for vehicles and items.
    /// </summary>
    void ReturnTheRiderMoneyToPlayer(PlazaConfig.Rider riderCostData)
    {
        
        if(riderCostData.priceType== TypeOfPrice.Diamond)
        {
            SingletonClass<PlayerData2>.Singleton.Diamond += riderCostData.price;
        }
        else
        if(riderCostData.priceType == TypeOfPrice.Gold)
        {
            SingletonClass<PlayerData2>.Singleton.Coin += riderCostData.price;
        }
        Debuger.Log(riderCostData.name +" "+ riderCostData.priceType + " "+ riderCostData.price);
    }
    void ReturnTheCarMoneyToPlayer(PlazaConfig.VehicleRegion vehicleCostData)
    {
        if (vehicleCostData.priceType == TypeOfPrice.Diamond)
        {
            SingletonClass<PlayerData2>.Singleton.Diamond += vehicleCostData.price;
        }
        else
        if (vehicleCostData.priceType == TypeOfPrice.Gold)
        {
            SingletonClass<PlayerData2>.Singleton.Coin += vehicleCostData.price;
        }
        Debuger.Log(vehicleCostData.vehicleName + " " + vehicleCostData.priceType + " " + vehicleCostData.price);
    }
    void ReturnTheItemMoneyToPlayer(Item itemCostData)
    {
        if (itemCostData.priceType == TypeOfPrice.Diamond)
        {
            SingletonClass<PlayerData2>.Singleton.Diamond += itemCostData.price;
        }
        else
        if (itemCostData.priceType == TypeOfPrice.Gold)
        {
            SingletonClass<PlayerData2>.Singleton.Coin += itemCostData.price;
        }
        Debuger.Log(itemCostData.name + " " + itemCostData.priceType + " " + itemCostData.price);
    }

    void Exit(GameObject go)
    {
        // Hides the popup and lets the menu unit close its pop-out state.
        tl_giftMenuGoIn.gameObject.SetActive( false );
        SingletonMonoBehaviour<UIMenuUnit>.Singleton.CloseGiftPackagePopOut();
	}

    // 显示礼包
    public void ShowGiftMenu(bool isShow, int GiftID)
    {
        tl_giftMenuGoIn.gameObject.SetActive( isShow );

        if(isShow)
        {
			if(m_NowPrice != null )
			{
				// The price shown is the package's sale cost, the same value Buy charges for
				// diamond packages; GiftID must index m_Packages.
				m_NowPrice.AssignNumber( SingletonClass<GameConfig>.Singleton.GiftPackage.m_Packages[GiftID].m_OnSaleCost );
			}
            // Restarting from frame 0 replays the entry animation each time the popup is shown.
            tl_giftMenuGoIn.GotoAndStop(0);
            tl_giftMenuGoIn.Play();
        }
    }

	public void SetTime( int H, int M, int S )
	{
		if( m_Time_hour )
			m_Time_hour.AssignNumber( H );
		if( m_Time_minute )
			m_Time_minute.AssignNumber( M );
		if( m_Time_second )
			m_Time_second.AssignNumber( S );
	}


}
