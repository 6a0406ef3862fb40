using UnityEngine;
using Native;

/// <summary>
/// The game's calls into the phone's native plug-ins: analytics events, the Facebook sign-in and
/// feed, SMS sharing and local notifications.
/// </summary>
public class PluginUtil
{
	/// <summary>
	/// An analytics event with its parameters, each a "key=value" text.
	/// </summary>
	public static void LogEvent(string eventName, params object[] parameters)
	{
		string[] texts = new string[parameters == null ? 0 : parameters.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i] = parameters[i] == null ? string.Empty : parameters[i].ToString();
		}
		NativePlugins.LogEvent(eventName, texts);
	}

	/// <summary>
	/// Starts the Facebook sign-in. The native side answers later by sending OnLoginWithFacebook to
	/// the object that carries LoginWith: the user as JSON, or an empty text when it failed.
	/// </summary>
	public static void LoginByFacebook()
	{
		LoginWith loginWith = (LoginWith)Object.FindObjectOfType(typeof(LoginWith));
		NativePlugins.SignIn(loginWith != null ? loginWith.gameObject : null, "OnLoginWithFacebook");
	}

	/// <summary>
	/// Posts to the Facebook feed; the native side answers GameMain's TaskEventFacebookShare with
	/// "success" or "failure".
	/// </summary>
	public static void ShareFeedByFacebook(string feed, string picture, string link)
	{
		NativePlugins.ShareFeed(feed, picture, link, GameMain.instance != null ? GameMain.instance.gameObject : null, "TaskEventFacebookShare");
	}

	public static void ShareBySms(string text)
	{
		NativePlugins.ShareBySms(text);
	}

	/// <summary>
	/// A notification shown once, delaySeconds from now.
	/// </summary>
	public static void ScheduleLocalNotification(string text, int delaySeconds)
	{
		NativePlugins.ScheduleNotification(text, delaySeconds, false);
	}

	/// <summary>
	/// A notification shown every intervalSeconds.
	/// </summary>
	public static void ScheduleRepeatNotification(string text, int intervalSeconds)
	{
		NativePlugins.ScheduleNotification(text, intervalSeconds, true);
	}

	public static void ClearLocalNotification()
	{
		NativePlugins.ClearNotifications();
	}
}
