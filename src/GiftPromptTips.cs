/*
 * Tracks two flags for the gift-menu prompt. OnEnable sets only m_enable, while OnDisable clears
 * both through SetGiftMenuPromptOut; Awake caches SRMobile's GiftManager.
 */
using UnityEngine;

public class GiftPromptTips : MonoBehaviour
{
	private bool m_IsUpdateTime;

	private bool m_enable;

	private GiftManager giftMgr;

	private void Awake()
	{
		giftMgr = SingletonMonoBehaviour<SRMobile>.Singleton.GetComponent<GiftManager>();
	}

	private void Update()
	{
	}

	public void SetGiftMenuPromptOut(bool isShow)
	{
		m_enable = isShow;
		m_IsUpdateTime = isShow;
	}

	private void OnEnable()
	{
		m_enable = true;
	}

	private void OnDisable()
	{
		SetGiftMenuPromptOut(false);
	}
}
