/*
 * Connects the game to an Android platform SDK through Unity's Java bridge. It lazily looks up the
 * SDK's static Java class and the current Unity activity, and caches both. Init passes the SDK two
 * Java interface proxies: one routes SDK events to the static EventCallback, the other answers the
 * SDK's parameter queries. The remaining methods forward calls to the SDK. Init sets Inited, and
 * EnterGame or EnterGameByGuest sets Logged; SendEnterGameStatics does nothing until both are
 * true.
 */
using UnityEngine;


public class KugouManager
{
    /// <summary>
    /// Has the same parameters as onEventOccur, so a Java event can be passed straight through.
    /// </summary>
    public delegate void KugouEvent(int eventCode, AndroidJavaObject data);

    /// <summary>
    /// Set by callers; while it is null, SDK events are dropped.
    /// </summary>
    public static KugouEvent EventCallback = null;

    private static AndroidJavaClass _kugouClass = null;
    /// <summary>
    /// Created on first access and kept for the life of the process.
    /// </summary>
    private static AndroidJavaClass kugouClass
    {
        get
        {
            if (_kugouClass == null)
            {
                _kugouClass = new AndroidJavaClass("com.kuyou.platform.ui.api.KYPlatformForSingle");
            }

            return _kugouClass;
        }
    }

    private static AndroidJavaObject _unityObject = null;
    /// <summary>
    /// The temporary UnityPlayer class handle is disposed by the using block, but the activity
    /// object read from it stays cached.
    /// </summary>
    private static AndroidJavaObject unityObject
    {
        get
        {
            if (_unityObject == null)
            {
                using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    _unityObject = jc.GetStatic<AndroidJavaObject>("currentActivity");
                }
            }

            return _unityObject;
        }
    }

    /// <summary>
    /// The Java side calls onEventOccur by name, so the method name and parameters must match the
    /// Java interface.
    /// </summary>
    private class KugouEventListener : AndroidJavaProxy
    {
        public KugouEventListener() : base("com.kuyou.platform.ui.api.OnPlatformEventListener") { }

        public void onEventOccur(int eventCode, AndroidJavaObject data)
        {
            if (EventCallback != null)
            {
                EventCallback(eventCode, data);
            }
        }
    }

    /// <summary>
    /// Every query returns an empty string or 0, whatever the SDK asks for.
    /// </summary>
    private class KugouDynamicParamsProvider : AndroidJavaProxy
    {
        public KugouDynamicParamsProvider() : base("com.kuyou.platform.core.api.interfaces.DynamicParamsProvider") { }

        public string getRoleName()
        {
            return string.Empty;
        }

        public int getServerId()
        {
            return 0;
        }

        public string createNewOrderId()
        {
            return string.Empty;
        }

        public string getExtension1()
        {
            return string.Empty;
        }

        public string getExtension2()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// Created once when the class loads. The static fields keep these proxies referenced after
    /// they are handed to the SDK.
    /// </summary>
    private static KugouEventListener eventListener = new KugouEventListener();
    private static KugouDynamicParamsProvider dynamicParamsProvider = new KugouDynamicParamsProvider();

    public static bool Inited = false;
    public static bool Logged = false;

    public static void Init()
    {
        // The SDK init runs later on the Android UI thread, but Inited is set as soon as it is
        // queued, so Inited can be true before init has run.
        unityObject.Call("runOnUiThread", new AndroidJavaRunnable(
                    delegate ()
                    {
                        kugouClass.CallStatic("init", unityObject, eventListener, dynamicParamsProvider);
                    }
                    ));        
        Inited = true;
    }

    public static void SendEnterGameStatics()
    {
        if (!Inited)
        {
            return;
        }

        if (!Logged)
        {
            return;
        }

        kugouClass.CallStatic("sendEnterGameStatics");
    }

    //酷游应用中心
    public static void EnterAppCenter()
    {
        kugouClass.CallStatic("enterAppCenter", unityObject);
    }

    public static void EnterGameByGuest()
    {
        kugouClass.CallStatic("enterGameByGuest");
        // Logged is set right after the call returns, whatever the login outcome is.
        Logged = true;
    }

    public static void EnterGame()
    {
        kugouClass.CallStatic("enterGame", unityObject);
        Logged = true;
    }

    public static void Exit(bool forceQuit = false)
    {
        kugouClass.CallStatic("exit", forceQuit);
    }
}
