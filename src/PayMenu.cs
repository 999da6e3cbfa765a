/*
 * Shows the pay menu panel while this component is enabled, checking gifts and setting up the pay
 * UI on each enable, and hides it again on disable.
 */
using UnityEngine;

public class PayMenu : MonoBehaviour 
{
	void Start () 
	{
	}

	void Update () 
	{
	}

	void OnEnable()
	{
		Initial();
	}

	public void Initial()
	{
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.PayMenu.SetActive( true );
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.GiftPackage.GetComponent<GiftManager>().CheckGift();
		
		UIProxy.Inst.Pay_Init();		
	}
	
	void OnDisable()
	{
		SingletonMonoBehaviour<UIMenuUnit>.Singleton.PayMenu.SetActive( false );
	}
	
	void OnDestroy()
	{
	}
}
