using System;
using System.Text;
using UnityEngine;

/// <summary>
/// Small helpers: dates as Unix seconds, text checks, and sizes in UI units.
/// </summary>
public class uUtils
{
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	/// <summary>
	/// A Unix time (seconds) as a UTC date.
	/// </summary>
	public static DateTime TickerToDate(uint ticker)
	{
		return UNIX_EPOCH.AddSeconds(ticker);
	}

	/// <summary>
	/// A date as Unix time in seconds; a date without a kind counts as UTC.
	/// </summary>
	public static uint DateToTicker(DateTime date)
	{
		if (date.Kind == DateTimeKind.Local)
		{
			date = date.ToUniversalTime();
		}
		return (uint)(date - UNIX_EPOCH).TotalSeconds;
	}

	/// <summary>
	/// Today's UTC date as yyyyMMdd, e.g. 20140315; daily task records carry it.
	/// </summary>
	public static int getTodayStamp()
	{
		DateTime today = DateTime.UtcNow.Date;
		return today.Year * 10000 + today.Month * 100 + today.Day;
	}

	/// <summary>
	/// The current Unix time in milliseconds, as text; used as a unique id.
	/// </summary>
	public static string getTimeStamp()
	{
		return ((long)(DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds).ToString();
	}

	/// <summary>
	/// Number of bytes of the text in UTF-8 (a Chinese character counts 3).
	/// </summary>
	public static int LengthOfUTF8(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return 0;
		}
		return Encoding.UTF8.GetByteCount(text);
	}

	/// <summary>
	/// Turns full-width characters into half-width ones: the full-width space becomes ' ' and
	/// U+FF01..U+FF5E become '!'..'~'.
	/// </summary>
	public static string toSBC(string text)
	{
		if (text == null)
		{
			return null;
		}
		char[] chars = text.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			if (chars[i] == '\u3000')
			{
				chars[i] = ' ';
			}
			else if (chars[i] >= '\uFF01' && chars[i] <= '\uFF5E')
			{
				chars[i] = (char)(chars[i] - 0xFEE0);
			}
		}
		return new string(chars);
	}

	/// <summary>
	/// Whether the data starts like a PNG or a JPEG file.
	/// </summary>
	public static bool IsPngOrJpgFormat(byte[] data)
	{
		if (data == null)
		{
			return false;
		}
		if (data.Length >= 8 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47
			&& data[4] == 0x0D && data[5] == 0x0A && data[6] == 0x1A && data[7] == 0x0A)
		{
			return true;
		}
		return data.Length >= 3 && data[0] == 0xFF && data[1] == 0xD8 && data[2] == 0xFF;
	}

	/// <summary>
	/// Whether value lies between the two bounds, ends included, whichever bound is the larger.
	/// </summary>
	public static bool isBetween(float bound1, float bound2, float value)
	{
		return Mathf.Min(bound1, bound2) <= value && value <= Mathf.Max(bound1, bound2);
	}

	/// <summary>
	/// Whether two points are the same up to float rounding.
	/// </summary>
	public static bool equalsVector3(Vector3 a, Vector3 b)
	{
		return (a - b).sqrMagnitude < 1e-6f;
	}

	/// <summary>
	/// The size of a sprite: its transform's scale (the widget is drawn at that scale).
	/// </summary>
	public static Vector3 getSpriteSize(UISprite sprite)
	{
		return sprite.transform.localScale;
	}

	/// <summary>
	/// A length in UI units as world units.
	/// </summary>
	public static float local2World(float value)
	{
		return value * uiScale();
	}

	/// <summary>
	/// A length in world units as UI units.
	/// </summary>
	public static float world2Local(float value)
	{
		return value / uiScale();
	}

	/// <summary>
	/// The screen's size in the units of the object's parent. The UI root shows the screen
	/// STANDARD_SCREEN_HEIGHT units high; the scales between the root and the parent are divided out.
	/// </summary>
	public static Vector2 getScreenSize(GameObject go)
	{
		float height = uAdjustScale.STANDARD_SCREEN_HEIGHT;
		float width = height * Screen.width / Screen.height;

		float scaleX = 1f;
		float scaleY = 1f;
		for (Transform t = go.transform.parent; t != null && t.parent != null; t = t.parent)
		{
			scaleX *= t.localScale.x;
			scaleY *= t.localScale.y;
		}
		return new Vector2(width / scaleX, height / scaleY);
	}

	// World units per UI unit: the scale of the UI root, the topmost parent of the UI camera.
	private static float uiScale()
	{
		UICamera uiCamera = UnityEngine.Object.FindObjectOfType(typeof(UICamera)) as UICamera;
		if (uiCamera == null)
		{
			return 1f;
		}
		Transform root = uiCamera.transform;
		while (root.parent != null)
		{
			root = root.parent;
		}
		return root.localScale.y;
	}
}
