/*
 * Exposes a static Java billing class to C# through a lazily created singleton. Most calls look up
 * Unity's current Android activity, pass it to a static Java method with the caller's arguments,
 * and then dispose the wrappers. Flag, music, auth-state and exitApp calls pass no activity. The
 * nested classes hold result constants; BillingResult codes are strings, matching the text that
 * ChinaSMSManager.purchaseResult compares against.
 */
using UnityEngine;
using System;

public class CMGame {
	/// <summary>
	/// Implicit and explicit outcomes use distinct values, with failures at 11 and 22, so one int
	/// carries both the outcome and the mode.
	/// </summary>
	public class LoginResult{
		public const int UNKOWN = 0;
		public const int SUCCESS_IMPLICIT = 1;
		public const int FAILED_IMPLICIT = 11;
		public const int SUCCESS_EXPLICIT = 2;
		public const int FAILED_EXPLICIT = 22;
	}
	
	public class SubscribeResult{
		public const int UNKNOWN = 0;
		public const int YES = 1;
		public const int NO = 2;
	}
	
	public class BillingResult{
		public const String NONE = "0";
		public const String SUCCESS = "1";
		public const String FAILED = "2";
		public const String CANCELLED = "3";
	}
	
	private static CMGame _instance;
	/// <summary>
	/// Created together with the instance, so the Java class is looked up once, on the first
	/// Instance access.
	/// </summary>
	private AndroidJavaClass klass = new AndroidJavaClass("cn.cmgame.billing.api.GamePayUnity");
	
	public static CMGame Instance {
		get
        {
            if (_instance == null)
            {
                _instance = new CMGame();
            }
            return _instance;
        }
	}
	
	public void InitializeApp() {
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				klass.CallStatic("initializeApp", activityObject);
			}
		}
	}
	
	public void SetExternalArguments(String arg) {
		// The Java method takes a second argument, which is always sent as an empty string.
		klass.CallStatic("setExtraArguments", arg, string.Empty);
	}
	
	public void SetLoginListener(String gameObject, String runtimeScript) {
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				klass.CallStatic("setLoginListener", activityObject, gameObject, runtimeScript);
			}
		}
	}
	
	/// <summary>
	/// gameObject and runtimeScriptMethod are plain names handed to Java unchanged; nothing here
	/// checks that a GameObject or method with those names exists.
	/// </summary>
	public void DoBilling(bool useSms, bool isRepeated, String index, String cpparam, String gameObject, String runtimeScriptMethod) {
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				klass.CallStatic("doBilling", activityObject, useSms, isRepeated, index, cpparam, gameObject, runtimeScriptMethod);
			}
		}
	}
	
	/// <summary>
	/// Takes the same arguments as DoBilling and forwards them unchanged, in the same order, to the
	/// Java retryBilling method.
	/// </summary>
	public void RetryBilling(bool useSms, bool isRepeated, String index, String cpparam, String gameObject, String runtimeScriptMethod) {
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				klass.CallStatic("retryBilling", activityObject, useSms, isRepeated, index, cpparam, gameObject, runtimeScriptMethod);
			}
		}
	}

	/// <summary>
	/// The activate flag is set and read per index through the Java class, with no activity
	/// involved.
	/// </summary>
	public bool GetActivateFlag(String index) {
		return klass.CallStatic<bool>("getActivateFlag", index);
	}
	
	public void SetActivateFlag(String index, bool flag) {
		klass.CallStatic("setActivateFlag", index, flag);
	}
	
	public void ShowMoreGames() {
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				klass.CallStatic("viewMoreGames", activityObject);
			}
		}
	}
	
	public bool IsMusicEnabled() {
		return klass.CallStatic<bool>("isMusicEnabled");
	}
	
	public int GetGamePlayerAuthState() {
		return klass.CallStatic<int>("getGamePlayerAuthState");
	}
	
	public void ExitWithUI() {
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				klass.CallStatic("exit", activityObject);
			}
		}
	}
	
	/// <summary>
	/// Calls the same Java exit method as ExitWithUI but adds a GameObject name and a method name,
	/// so it uses the three-argument form.
	/// </summary>
	public void ExitWithCallback(String gameObject, String runtimeScript) {
		using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
			using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
				klass.CallStatic("exit", activityObject, gameObject, runtimeScript);
			}
		}
	}
    
    /// <summary>
    /// Unlike the two exit calls above, this one sends no activity and calls the Java exitApp
    /// method.
    /// </summary>
    public void Exit()
    {
        klass.CallStatic("exitApp");
    }
}
