/*
 * Forwards a TV payment request to a Java ArkEGameTV object, created once by the static
 * constructor on Android, passing the current activity first.
 */
using UnityEngine;

public class EgameTVPayment
{
    #region Variables
    private static AndroidJavaObject _plugin;
    #endregion



    static EgameTVPayment()
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        if (_plugin == null)
        {
            _plugin = new AndroidJavaObject("com.dalverex.EGameTV.ArkEGameTV");
        }
    }

    #region Function
    public static void doEgameTVPayment(string gameId,string gameName,string toolId,string price,string cpCode,string desc,string serialStr)
    {
        using(AndroidJavaClass activityClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using(AndroidJavaObject activityObject = activityClass.GetStatic<AndroidJavaObject>("currentActivity")) {
                // The activity wrapper is fetched for each call and disposed afterwards; the seven
                // strings are sent to payMenment in parameter order.
                _plugin.Call("payMenment",activityObject, gameId, gameName, toolId, price, cpCode, desc,serialStr);
            }
        }
    }

    #endregion
}
