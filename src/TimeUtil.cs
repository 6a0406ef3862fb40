using System;

/// <summary>
/// Server clock and time texts. The server's Unix time (seconds) arrives with SMSG_SELF_INFO; from
/// then on the server's "now" is that stamp plus the local time passed since it arrived. Before any
/// stamp has arrived the local clock stands in.
/// </summary>
public class TimeUtil
{
	private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	private static bool sHasServerTime = false;
	private static long sServerTimeStamp = 0;
	private static DateTime sServerStampLocalTime;

	public static void SetServerTimeStamp(uint timeStamp)
	{
		sServerTimeStamp = timeStamp;
		sServerStampLocalTime = DateTime.UtcNow;
		sHasServerTime = true;
	}

	/// <summary>
	/// Milliseconds since 1970-01-01 UTC by the local clock.
	/// </summary>
	public static double GetCurrentTimeMillis()
	{
		return (DateTime.UtcNow - UNIX_EPOCH).TotalMilliseconds;
	}

	/// <summary>
	/// How long ago a Unix time (seconds) was, by the server's clock: "刚刚" under a minute, then
	/// minutes, hours, and days.
	/// </summary>
	public static string GetFormattedPassedTime(int time)
	{
		long passed = getServerNow() - time;
		if (passed < 60)
		{
			return "刚刚";
		}
		if (passed < 3600)
		{
			return (passed / 60) + "分钟前";
		}
		if (passed < 86400)
		{
			return (passed / 3600) + "小时前";
		}
		return (passed / 86400) + "天前";
	}

	private static long getServerNow()
	{
		if (!sHasServerTime)
		{
			return (long)(DateTime.UtcNow - UNIX_EPOCH).TotalSeconds;
		}
		return sServerTimeStamp + (long)(DateTime.UtcNow - sServerStampLocalTime).TotalSeconds;
	}
}
