// Stand-in for Prime31's EtceteraAndroid plug-in (Android notifications, screen density, inline web
// view). There is no Android runtime here: notifications are recorded in Scheduled and never
// shown, the density is 0 and no web view opens (WebViewUrl keeps what would be shown).
using System.Collections.Generic;

public static class EtceteraAndroid
{
	public sealed class Notification
	{
		public long secondsFromNow;
		public string title;
		public string subtitle;
		public string tickerText;
		public string extraData;
	}

	public static readonly List<Notification> Scheduled = new List<Notification>();
	public static string WebViewUrl;

	public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData)
	{
		Scheduled.Add(new Notification { secondsFromNow = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText, extraData = extraData });
	}

	public static void cancelAllNotifications()
	{
		Scheduled.Clear();
	}

	// Delivers the notifications that opened the app: none here.
	public static void checkForNotifications()
	{
	}

	public static float getScreenDensity()
	{
		return 0f;
	}

	public static void inlineWebViewShow(string url, int x, int y, int width, int height)
	{
		WebViewUrl = url;
	}

	public static void inlineWebViewClose()
	{
		WebViewUrl = null;
	}
}
