// Stand-in for the Unity engine: Screen, SystemInfo, RenderSettings and the engine's enums (a landscape phone-sized desktop player).
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class Screen
	{
		static int s_sleepTimeout = SleepTimeout.SystemSetting;

		/// <summary>
		/// Always 960 by 640 in this stub, whatever the display; Unity reports the real size of the
		/// window or screen.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
		public static float dpi { get { return 160f; } }
		public static Resolution currentResolution { get { return new Resolution(960, 640, 60); } }
		public static int sleepTimeout { get { return s_sleepTimeout; } set { s_sleepTimeout = value; } }
	}

	public struct Resolution
	{
		internal Resolution(int width, int height, int refreshRate)
		{
			this.width = width;
			this.height = height;
			this.refreshRate = refreshRate;
		}

		public int width { get; set; }
		public int height { get; set; }
		public int refreshRate { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	// Plain values of a desktop machine.
	public static class SystemInfo
	{
		static string s_deviceId;

		// Stable per machine: a hash of the machine name.
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (s_deviceId == null)
				{
					byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
					s_deviceId = Convert.ToHexString(hash).ToLowerInvariant();
				}
				return s_deviceId;
			}
		}

		public static string deviceModel { get { return "PC"; } }
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }
		public static string operatingSystem { get { return Environment.OSVersion.VersionString; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }
		public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
		/// <summary>
		/// Fixed at 4096 MB in this stub, unlike Unity, which reports the machine's real memory.
		/// </summary>
		public static int systemMemorySize { get { return 4096; } }
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "None"; } }
		public static string graphicsDeviceVersion { get { return "Null 1.0"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 30; } }
	}

	public static class RenderSettings
	{
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3,
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2,
	}

	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public enum CameraClearFlags
	{
		Skybox = 1,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4,
	}

	public enum SkinQuality
	{
		Auto = 0,
		Bone1 = 1,
		Bone2 = 2,
		Bone4 = 4,
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		ARGB4444 = 2,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
		RGB565 = 7,
		BGRA32 = 37,
	}
}
