// The game's SIM-card query (missing from src), written from PayService.CheckPayType: it asks
// Android's TelephonyManager through the Android bridge for the SIM operator. With no Android
// runtime the bridge returns nothing, so no manager and no operator are found.
using UnityEngine;

public static class TelephonyInfo
{
	private static AndroidJavaObject s_manager;
	private static bool s_asked;

	private static AndroidJavaObject Manager
	{
		get
		{
			if (!s_asked)
			{
				s_asked = true;
				using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				{
					AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
					if (activity != null)
					{
						s_manager = activity.Call<AndroidJavaObject>("getSystemService", "phone");
					}
				}
			}
			return s_manager;
		}
	}

	/// <summary>
	/// True when the TelephonyManager was obtained.
	/// </summary>
	public static bool getInitOk()
	{
		return Manager != null;
	}

	/// <summary>
	/// MCC+MNC of the SIM, such as "46000"; null when there is none.
	/// </summary>
	public static string getSimOperator()
	{
		return Manager == null ? null : Manager.Call<string>("getSimOperator");
	}

	public static string getSimOperatorName()
	{
		return Manager == null ? null : Manager.Call<string>("getSimOperatorName");
	}
}
