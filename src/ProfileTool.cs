using System.Diagnostics;

/// <summary>
/// Memory figures for the analytics events.
/// </summary>
public class ProfileTool
{
	/// <summary>
	/// Memory the game process uses, in MB.
	/// </summary>
	public static uint GetMem()
	{
		using (Process process = Process.GetCurrentProcess())
		{
			return (uint)(process.WorkingSet64 / (1024 * 1024));
		}
	}
}
