// Stand-in for the phone's native plug-ins: sign-in, analytics, notifications, sharing, store purchase, photo picker;
// and for the Facebook Graph API the game calls over HTTP (its friends and feed).
using System;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using UnityEngine;

namespace Native
{
	// A desktop player has no native side, so the answers come from settings:
	// NATIVE_SIGNIN_USER = "id,name,gender" is the user who signs in (unset: the sign-in is cancelled),
	// NATIVE_PICKER_FILE names the image file the photo picker hands back (unset: nothing is picked).
	// NATIVE_FB_FRIENDS = "id:name,id:name" are the signed-in user's Facebook friends (unset: none).
	// Like a native plug-in, an answer reaches the game on a later frame by SendMessage to the
	// receiving object. The store's billing and a shared feed answer too (below); everything else only logs a line.
	public static class NativePlugins
	{
		public const string SIGNIN_USER_SETTING = "NATIVE_SIGNIN_USER";
		public const string PICKER_FILE_SETTING = "NATIVE_PICKER_FILE";
		public const string FB_FRIENDS_SETTING = "NATIVE_FB_FRIENDS";
		const string GRAPH_URL = "https://graph.facebook.com/";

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

		// The feed goes nowhere; like the plug-in, it then tells receiver.method "success" (when a receiver is given).
		public static void ShareFeed(string feed, string picture, string link, GameObject receiver = null, string method = null)
		{
			Log("share feed: " + feed + " | " + picture + " | " + link);
			if (receiver != null)
				Answer(receiver, method, "success");
		}

		// The store's billing service (the Android LaunchPurchaseFlow): nothing is ever paid on this player, so
		// receiver.method gets "unpaid: <product>". Only a test sets PurchaseAnswer to answer otherwise.
		public static string PurchaseAnswer = null;

		public static void LaunchPurchaseFlow(GameObject receiver, string method, string productId)
		{
			string answer = PurchaseAnswer ?? "unpaid: " + productId;
			Log("store purchase of " + productId + ": " + answer);
			Answer(receiver, method, answer);
		}

		// A request to the Graph API (WWW asks here first; false for any other URL): GET me/friends answers the
		// friends of NATIVE_FB_FRIENDS as {"data":[{"id","name"}]}, POST me/feed logs the post and answers its id.
		// A token the sign-in above did not give is refused (400), as Facebook refuses it.
		public static bool Graph(string url, HttpContent form, out byte[] answer, out string error)
		{
			answer = new byte[0];
			error = null;
			if (url == null || !url.StartsWith(GRAPH_URL, StringComparison.Ordinal))
				return false;
			string path = url.Substring(GRAPH_URL.Length);
			int q = path.IndexOf('?');
			string fields = form != null ? form.ReadAsStringAsync().Result : q >= 0 ? path.Substring(q + 1) : "";
			if (q >= 0)
				path = path.Substring(0, q);
			string token = Field(fields, "access_token");
			string json;
			if (!token.StartsWith("standin-token-", StringComparison.Ordinal))
			{
				Log("facebook " + path + ": invalid access token \"" + token + "\"");
				json = "{\"error\":{\"message\":\"Invalid OAuth access token.\",\"code\":190}}";
				error = "400 Bad Request";
			}
			else if (path == "me/friends" && form == null)
			{
				StringBuilder sb = new StringBuilder("{\"data\":[");
				string setting = Environment.GetEnvironmentVariable(FB_FRIENDS_SETTING) ?? "";
				foreach (string friend in setting.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
				{
					int colon = friend.IndexOf(':');
					if (colon < 0)
						continue;
					if (sb[sb.Length - 1] != '[')
						sb.Append(',');
					sb.Append("{\"id\":").Append(Quote(friend.Substring(0, colon).Trim())).Append(",\"name\":").Append(Quote(friend.Substring(colon + 1).Trim())).Append('}');
				}
				json = sb.Append("]}").ToString();
				Log("facebook friends: " + json);
			}
			else if (path == "me/feed" && form != null)
			{
				Log("facebook feed: " + Field(fields, "message"));
				json = "{\"id\":\"" + token.Substring("standin-token-".Length) + "_1\"}";
			}
			else
			{
				Log("facebook " + path + ": not a call the stand-in knows");
				json = "{\"error\":{\"message\":\"Unsupported request.\",\"code\":100}}";
				error = "400 Bad Request";
			}
			answer = Encoding.UTF8.GetBytes(json);
			return true;
		}

		// The value of one field of "a=1&b=2" (url-encoded), or "".
		static string Field(string fields, string name)
		{
			foreach (string pair in fields.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0 && Uri.UnescapeDataString(pair.Substring(0, eq)) == name)
					return Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
			}
			return "";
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
