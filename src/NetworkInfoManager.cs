// The game's network-state bridge (missing from src), written from SRMGameClient and ClientTest.
// Like the payment managers, it takes its class name so that the Android network plug-in can
// reach it by UnitySendMessage, and raises the plug-in's JSON
// {HaveNetworkInfo, Message:{GetTypeName:"WIFI"|"mobile", IsAvailable}} as networkStateEvent.
// With no Android runtime nothing is ever sent.
using System;
using UnityEngine;

public class NetworkInfoManager : MonoBehaviour
{
	public static event Action<string> networkStateEvent;

	void Awake()
	{
		gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad(this);
	}

	public void networkStateChanged(string json)
	{
		if (networkStateEvent != null)
		{
			networkStateEvent(json);
		}
	}
}
