// Stand-in for the phone's native plug-ins: sign-in, analytics, notifications, sharing, store purchase, photo picker.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace Native
{
	// A desktop player has no native side, so the answers come from settings:
	// NATIVE_SIGNIN_USER = "id,name,gender" is the user who signs in (unset: the sign-in is cancelled),
	// NATIVE_PICKER_FILE names the image file the photo picker hands back (unset: nothing is picked).
	// Like a native plug-in, an answer reaches the game on a later frame by SendMessage to the
	// receiving object. Everything else only logs a line.
	public static class NativePlugins
	{
		public const string SIGNIN_USER_SETTING = "NATIVE_SIGNIN_USER";
		public const string PICKER_FILE_SETTING = "NATIVE_PICKER_FILE";

		// How long a made-up sign-in stays valid.
		const double TOKEN_LIFETIME_DAYS = 60;

		static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

		// Signs in the user named by NATIVE_SIGNIN_USER and sends receiver.method the user as JSON
		// {id, name, gender, accessToken, expirationDate (Unix milliseconds, as text)}, or "" when no
		// user is set (the user cancelled).
		public static void SignIn(GameObject receiver, string method)
		{
			string answer = string.Empty;
			string setting = Environment.GetEnvironmentVariable(SIGNIN_USER_SETTING);
			if (string.IsNullOrEmpty(setting))
			{
				Log("sign-in: no user set (" + SIGNIN_USER_SETTING + "), cancelled");
			}
			else
			{
				int first = setting.IndexOf(',');
				int last = setting.LastIndexOf(',');
				if (first < 0 || first == last)
				{
					Log("sign-in: " + SIGNIN_USER_SETTING + " must be \"id,name,gender\", cancelled");
				}
				else
				{
					string id = setting.Substring(0, first).Trim();
					string name = setting.Substring(first + 1, last - first - 1).Trim();
					string gender = setting.Substring(last + 1).Trim();
					double expiry = (DateTime.UtcNow.AddDays(TOKEN_LIFETIME_DAYS) - UnixEpoch).TotalMilliseconds;
					answer = "{\"id\":" + Quote(id)
						+ ",\"name\":" + Quote(name)
						+ ",\"gender\":" + Quote(gender)
						+ ",\"accessToken\":" + Quote("standin-token-" + id)
						+ ",\"expirationDate\":" + Quote(Math.Floor(expiry).ToString("0", CultureInfo.InvariantCulture))
						+ "}";
					Log("sign-in: user " + id + " (" + name + ")");
				}
			}
			Answer(receiver, method, answer);
		}

		// Hands back the image file named by NATIVE_PICKER_FILE by sending receiver.method its
		// full path; sends nothing when no existing file is named.
		public static void PickPhoto(GameObject receiver, string method, bool fromAlbum, bool squareCrop)
		{
			string source = fromAlbum ? "album" : "camera";
			string file = Environment.GetEnvironmentVariable(PICKER_FILE_SETTING);
			if (string.IsNullOrEmpty(file) || !File.Exists(file))
			{
				Log("photo picker (" + source + "): nothing picked");
				return;
			}
			string path = Path.GetFullPath(file);
			Log("photo picker (" + source + (squareCrop ? ", square" : "") + "): " + path);
			Answer(receiver, method, path);
		}

		public static void LogEvent(string eventName, string[] parameters)
		{
			Log("analytics: " + eventName + (parameters.Length > 0 ? " " + string.Join(" ", parameters) : ""));
		}

		public static void ScheduleNotification(string text, int seconds, bool repeat)
		{
			Log("notification " + (repeat ? "every " : "in ") + seconds + " s: " + text);
		}

		public static void ClearNotifications()
		{
			Log("notifications cleared");
		}

		public static void ShareBySms(string text)
		{
			Log("share by SMS: " + text);
		}

		public static void ShareFeed(string feed, string picture, string link)
		{
			Log("share feed: " + feed + " | " + picture + " | " + link);
		}

		static void Answer(GameObject receiver, string method, string value)
		{
			EngineHost.Post(delegate ()
			{
				if (receiver == null)
				{
					Log("no receiver for " + method + ", answer dropped");
					return;
				}
				receiver.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
			});
		}

		static void Log(string line)
		{
			Debug.Log("[native] " + line);
		}

		static string Quote(string s)
		{
			StringBuilder sb = new StringBuilder("\"");
			foreach (char c in s)
			{
				if (c == '"' || c == '\\')
					sb.Append('\\').Append(c);
				else if (c < ' ')
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				else
					sb.Append(c);
			}
			return sb.Append('"').ToString();
		}
	}
}
