// Stand-in for the Unity engine: Input (mouse state and touches set by the host, no keys), Touch, KeyCode and the location service.
using System;

namespace UnityEngine
{
	public static class Input
	{
		static Vector3 s_mousePosition;
		static bool s_button;       // button 0 held
		static bool s_down;         // went down since the last frame ended
		static bool s_up;           // went up since the last frame ended
		static readonly Touch[] s_noTouches = new Touch[0];
		static readonly LocationService s_location = new LocationService();

		// Not in the engine's API: the host moves the mouse and sets button 0. A change of the
		// button shows as GetMouseButtonDown/Up until the end of the next frame.
		public static void SetMouse(Vector3 position, bool buttonDown)
		{
			s_mousePosition = position;
			if (buttonDown && !s_button) s_down = true;
			if (!buttonDown && s_button) s_up = true;
			s_button = buttonDown;
		}

		// Not in the engine's API: EngineHost.RunFrame calls this at the end of every frame, so
		// the Down/Up edges last one frame.
		public static void EndFrame()
		{
			s_down = false;
			s_up = false;
		}

		public static Vector3 mousePosition { get { return s_mousePosition; } }

		public static bool GetMouseButton(int button) { return button == 0 && s_button; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && s_down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && s_up; }

		public static bool anyKeyDown { get { return s_down; } }

		// Keys are never pressed on this player; the mouse keys follow button 0.
		public static bool GetKey(KeyCode key) { return key == KeyCode.Mouse0 && s_button; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Mouse0 && s_down; }
		public static bool GetKeyUp(KeyCode key) { return key == KeyCode.Mouse0 && s_up; }

		// "Mouse X", "Mouse Y", "Mouse ScrollWheel" and every other axis rest at 0.
		public static float GetAxis(string axisName) { return 0f; }

		// Not in the engine's API: the fingers on the screen, as the host sets them (none until it does);
		// they stay as set, phases included, until the host sets them again.
		public static void SetTouches(params Touch[] fingers)
		{
			s_touches = fingers ?? s_noTouches;
		}

		static Touch[] s_touches = s_noTouches;

		public static int touchCount { get { return s_touches.Length; } }
		public static Touch[] touches { get { return (Touch[])s_touches.Clone(); } }

		public static Touch GetTouch(int index)
		{
			if (index < 0 || index >= s_touches.Length)
				throw new ArgumentException("Index out of bounds.");
			return s_touches[index];
		}

		public static LocationService location { get { return s_location; } }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	// A finger on the screen; this player reports none unless the host sets them (Input.SetTouches).
	public struct Touch
	{
		// Not in the engine's API: the host makes the fingers it reports.
		public Touch(int fingerId, Vector2 position, TouchPhase phase)
		{
			this.fingerId = fingerId;
			this.position = position;
			deltaPosition = Vector2.zero;
			this.phase = phase;
		}

		public int fingerId { get; }
		public Vector2 position { get; }
		public Vector2 deltaPosition { get; }
		public TouchPhase phase { get; }
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52,
		Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57,
		A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105,
		J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114,
		S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122,
		Delete = 127,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
	}

	public enum LocationServiceStatus
	{
		Stopped = 0,
		Initializing = 1,
		Running = 2,
		Failed = 3,
	}

	public struct LocationInfo
	{
		public float latitude { get; internal set; }
		public float longitude { get; internal set; }
	}

	// The location service of a desktop player: the user never enabled it, so it never runs, unless the
	// setting DEVICE_LOCATION = "latitude,longitude" gives the device a place: then it is enabled and,
	// like a phone's GPS, has its fix a few seconds (FIX_SECONDS of game time) after Start.
	public class LocationService
	{
		public const string LOCATION_SETTING = "DEVICE_LOCATION";
		public const float FIX_SECONDS = 5f;

		LocationServiceStatus m_status = LocationServiceStatus.Stopped;
		float m_started;

		static string[] Fix()
		{
			string setting = Environment.GetEnvironmentVariable(LOCATION_SETTING);
			string[] parts = string.IsNullOrEmpty(setting) ? null : setting.Split(',');
			return parts != null && parts.Length == 2 ? parts : null;
		}

		public bool isEnabledByUser { get { return Fix() != null; } }

		public LocationServiceStatus status
		{
			get
			{
				if (m_status == LocationServiceStatus.Initializing && Time.time - m_started >= FIX_SECONDS)
					m_status = LocationServiceStatus.Running;
				return m_status;
			}
		}

		public LocationInfo lastData
		{
			get
			{
				string[] fix = Fix();
				LocationInfo info = new LocationInfo();
				if (fix != null && status == LocationServiceStatus.Running)
				{
					info.latitude = float.Parse(fix[0], System.Globalization.CultureInfo.InvariantCulture);
					info.longitude = float.Parse(fix[1], System.Globalization.CultureInfo.InvariantCulture);
				}
				return info;
			}
		}

		public void Start()
		{
			m_status = Fix() != null ? LocationServiceStatus.Initializing : LocationServiceStatus.Failed;
			m_started = Time.time;
		}

		public void Stop() { m_status = LocationServiceStatus.Stopped; }
	}
}
