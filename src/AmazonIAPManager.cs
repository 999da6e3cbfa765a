/*
 * Receives Amazon in-app purchase results as Unity messages on a persistent, fixed-name GameObject
 * and rebroadcasts them through five static events. Init and purchase handlers add a response
 * code, RESULT_OK or IABHELPER_ERROR_BASE, and log an error when nobody listens. Item-data and
 * purchase-update handlers forward the raw string and do nothing when there is no subscriber.
 */
using UnityEngine;
using System;

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action<string> itemDataRequestFinishedEvent;
	public static event Action<string> purchaseUpdatesRequestFailedEvent;
	public static event Action<string> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<int, string> purchaseResultEvent;
	public static event Action<int, string> initRequestFinishedEvent;

	// Use this for initialization

	void Awake()
	{
		 // The class name becomes the GameObject name, which is the address native messages use to
		 // reach these handlers.
		 gameObject.name = this.GetType().ToString();
		 DontDestroyOnLoad( this );
	}


	public void initPurchaseFailed(string json)
	{
		if (null != initRequestFinishedEvent)
		{
			IGSIAP.ResponseCode code = IGSIAP.ResponseCode.IABHELPER_ERROR_BASE;
			initRequestFinishedEvent((int)code, json);
		}
		else
		{
			Debug.LogError("Didn't find Event!");
		}
	}


	public void initPurchaseSuccessful(string json)
	{
		if (null != initRequestFinishedEvent)
		{
			IGSIAP.ResponseCode code = IGSIAP.ResponseCode.RESULT_OK;
			initRequestFinishedEvent((int)code, json);
		}
		else
		{
				Debug.LogError("Didn't find Event!");
		}
	}


	public void purchaseFailed(string json)
	{
		if (null != purchaseResultEvent)
		{
			IGSIAP.ResponseCode code = IGSIAP.ResponseCode.IABHELPER_ERROR_BASE;
			purchaseResultEvent((int)code, json);
		}
		else
		{
			Debug.LogError("Didn't find Event!");
		}
	}


	public virtual void purchaseSuccessful(string json)
	{
		if (null != purchaseResultEvent)
		{
			IGSIAP.ResponseCode code = IGSIAP.ResponseCode.RESULT_OK;
			purchaseResultEvent((int)code, json);
		}
		else
		{
			Debug.LogError("Didn't find Event!");
		}
	}


	/// <summary>
	/// Failure goes out on the same event as success, so subscribers can tell the two apart only by
	/// the string's content.
	/// </summary>
	public void itemDataRequestFailed(string empty)
	{
		if (null != itemDataRequestFinishedEvent)
		{
			itemDataRequestFinishedEvent(empty);
		}
	}


	public void itemDataRequestFinished(string json)
	{
		if (null != itemDataRequestFinishedEvent)
		{
			itemDataRequestFinishedEvent(json);
		}
	}


	public void purchaseUpdatesRequestFailed(string empty)
	{
		if (null != purchaseUpdatesRequestFailedEvent)
		{
			purchaseUpdatesRequestFailedEvent(empty);
		}
	}


	public void purchaseUpdatesRequestSuccessful(string json)
	{
		if (null != purchaseUpdatesRequestSuccessfulEvent)
		{
			purchaseUpdatesRequestSuccessfulEvent(json);
		}
	}


	/// <summary>
	/// These two callbacks exist so incoming messages find a receiver, but their parameters are
	/// ignored.
	/// </summary>
	public void onSdkAvailable(string param)
	{

	}


	public void onGetUserIdResponse(string param)
	{

	}


}
