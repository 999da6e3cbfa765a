/*
 * Drives one purchase-menu entry. Awake caches the child UI parts by path, and callers then fill
 * the entry through the setters: a sale badge, goods image and names, an optional hour and minute
 * countdown, and a single or before-and-after price. GetBuyBtnGameObj hands out the buy button so
 * callers can attach their own handling.
 */
using UnityEngine;

public class PayMenuData : MonoBehaviour {

	private GameObject[] m_Label;
	private UISprite m_GoodsImage;
	private UILabel m_GoodsNameTop;
	private UILabel m_GoodsNameBottom;
	private NGUISpriteChange NGUIButtonChange;
	
	private	Transform m_CountdownTrans;
	private UILabel m_HourNumber;
	private UILabel m_MinNumber;
	
	private	GameObject m_BuyBtnObj;
	private GameObject m_BefLabelObj;
	private GameObject m_PriceObj;
	
	private UILabel m_PriceBefLabel;
	private UILabel m_PriceLabel;
	
	
	/// <summary>
	/// The setters use the fields filled here, so they must not be called before Awake has run.
	/// </summary>
	void	Awake()
	{
		InitComp();
	}
	
	void InitComp()
	{
		// The UI root is a child named the same as this object; if any child on the paths below is
		// missing, Find returns null and the next access throws.
		Transform mainTrans = transform.Find( transform.name);
		
		Transform labelTrans = mainTrans.Find( "Label");
		// Slot order is not name order: slot 0 is Label_04, 1 is Label_02, 2 is Label_01 and 3 is
		// Label_03.
		m_Label = new GameObject[4];
		m_Label[0] = labelTrans.Find( "Label_04").gameObject;
		m_Label[1] = labelTrans.Find( "Label_02").gameObject;
		m_Label[2] = labelTrans.Find( "Label_01").gameObject;
		m_Label[3] = labelTrans.Find( "Label_03").gameObject;
		
		m_GoodsImage = UC.GetSprite( mainTrans.Find( "Image") );
		
		Transform ValueName = mainTrans.Find( "ValueName");
		
		m_GoodsNameTop = UC.GetUILabel( ValueName.Find("Number"));
		m_GoodsNameBottom = UC.GetUILabel( ValueName.Find("Name"));
		
		m_CountdownTrans = mainTrans.Find( "CountDown");
		m_HourNumber = UC.GetUILabel( m_CountdownTrans.Find("Hr_Label"));
		m_MinNumber = UC.GetUILabel( m_CountdownTrans.Find("Min_Label"));
		
		m_BuyBtnObj = mainTrans.Find( "Button_Buy").gameObject;
		m_BefLabelObj = m_BuyBtnObj.transform.Find( "Cheap").gameObject;
		m_PriceObj = m_BuyBtnObj.transform.Find( "Price_Label").gameObject;
		
		m_PriceBefLabel = UC.GetUILabel(m_BefLabelObj.transform.Find( "Cheap_Label") );
		// Both this label and m_PriceBefLabel sit under the Cheap object, so they show and hide
		// together.
		m_PriceLabel = UC.GetUILabel(m_BefLabelObj.transform.Find( "Price").Find("Label"));
	}
	
	//==== Public function =====================
	
	public void SetSaleType( PayMenuConfig.SaleType type)
	{
		// Exactly one badge stays active, the one whose index equals the sale type's integer
		// value; a value of 4 or more hides all four.
		for( int i = 0 ; i < m_Label.Length ; i++)
		{
			if( (int)type == i)
			{
				m_Label[i].SetActive( true);
			}
			else
			{
				m_Label[i].SetActive( false);
			}
		}
	}
	
	public void SetDiscountNum( int number)
	{
		// Writes into slot 3, the Label_03 object, whichever badge SetSaleType left active.
		UC.GetNumberAssign( m_Label[3].transform).AssignNumber( number, false);
	}
	
	public void SetImage( string sImageName)
	{
		UC.GetSprite( m_GoodsImage.transform).spriteName = sImageName;
	}
	
	public void SetGoodsLabel( string str, bool bActive = true)
	{
		m_GoodsNameTop.gameObject.SetActive( bActive);
		m_GoodsNameTop.text = str;
	}
	
	public void SetGoodsLabelName( string str, bool bActive = true)
	{
		m_GoodsNameBottom.gameObject.SetActive( bActive);
		m_GoodsNameBottom.text = str;
	}
	
	public void SetCountDown( bool bDayOfTab, string hrNumber, string minNumber)
	{
		// When false, only the countdown is hidden; the hour and minute texts keep their previous
		// values.
		if( bDayOfTab)
		{
			m_CountdownTrans.gameObject.SetActive( true);
			m_HourNumber.text = hrNumber;
			m_MinNumber.text = minNumber;
			
		}
		else
		{
			m_CountdownTrans.gameObject.SetActive( false);
		}
	}
	
	public GameObject GetBuyBtnGameObj()
	{
		return m_BuyBtnObj;
	}
	
	public void SetPrice( int price, int befPrice)
	{
		
		string symbol = "¥";
		
		// Zero means there is no earlier price, so price 30 shows "¥ 30" on Price_Label; with
		// befPrice 60 the earlier label instead shows "¥ 60" and the price label a bare "30" with
		// no symbol.
		if( 0 == befPrice)
		{
			m_BefLabelObj.SetActive( false);
			m_PriceObj.SetActive( true);
			UC.GetUILabel( m_PriceObj.transform).text = symbol + " "+ price.ToString();
		}
		else
		{
			m_BefLabelObj.SetActive( true);
			m_PriceObj.SetActive( false);			
			m_PriceBefLabel.text = symbol +" "+ befPrice.ToString();
			m_PriceLabel.text = price.ToString();
		}
	}
	
	
}
