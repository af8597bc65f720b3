// Stand-in for the Unity engine: Screen, Input and SystemInfo (this machine's values; no screen, no touches).
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	/// <summary>The screen the game would draw on; nothing is drawn, the size is the one set.</summary>
	public static class Screen
	{
		static int s_width = 960;
		static int s_height = 640;

		public static int width { get { return s_width; } }
		public static int height { get { return s_height; } }
		public static float dpi { get { return 0f; } }

		/// <summary>
		/// The new size is returned at once and fullscreen is ignored; Unity also switches the
		/// window mode with it and applies the new resolution only after the current frame ends.
		/// </summary>
		public static void SetResolution(int width, int height, bool fullscreen)
		{
			s_width = width;
			s_height = height;
		}
	}

	/// <summary>Touches and mouse: none here, no finger touches the screen and no button is down.</summary>
	public static class Input
	{
		static readonly List<Touch> s_touches = new List<Touch>();

		public static int touchCount { get { return s_touches.Count; } }
		public static Touch[] touches { get { return s_touches.ToArray(); } }
		public static Touch GetTouch(int index) { return s_touches[index]; }
		public static bool multiTouchEnabled { get; set; }
		/// <summary>
		/// mousePosition stays at zero and the button queries always give false here, unlike Unity,
		/// which reports the real mouse.
		/// </summary>
		public static Vector3 mousePosition { get; private set; }
		public static bool GetMouseButton(int button) { return false; }
		public static bool GetMouseButtonDown(int button) { return false; }
		public static bool GetMouseButtonUp(int button) { return false; }

		internal static void Reset()
		{
			s_touches.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4,
	}

	/// <summary>This machine's values.</summary>
	public static class SystemInfo
	{
		static string ReadFirst(string path)
		{
			try
			{
				return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		public static string deviceModel
		{
			get
			{
				string product = ReadFirst("/sys/class/dmi/id/product_name");
				string vendor = ReadFirst("/sys/class/dmi/id/sys_vendor");
				if (string.IsNullOrEmpty(product))
					return RuntimeInformation.OSArchitecture.ToString();
				return string.IsNullOrEmpty(vendor) ? product : product + " (" + vendor + ")";
			}
		}

		public static string deviceName { get { return Environment.MachineName; } }

		/// <summary>
		/// Always Desktop here on any machine; Unity reports Handheld on phones and tablets.
		/// </summary>
		public static DeviceType deviceType { get { return DeviceType.Desktop; } }

		/// <summary>A hash of this machine's id, the same on every run.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				string id = ReadFirst("/etc/machine-id") ?? ReadFirst("/var/lib/dbus/machine-id") ?? Environment.MachineName;
				using (SHA1 sha = SHA1.Create())
				{
					StringBuilder sb = new StringBuilder();
					foreach (byte b in sha.ComputeHash(Encoding.UTF8.GetBytes(id)))
						sb.Append(b.ToString("x2"));
					return sb.ToString();
				}
			}
		}

		//! No graphics device: the engine's values when it runs without one.
		public static string graphicsDeviceName { get { return "Null Device"; } }
		public static string graphicsDeviceVendor { get { return "Unity Technologies"; } }
		public static string graphicsDeviceVersion { get { return "NULL 1.0 [1.0]"; } }
		public static int graphicsMemorySize { get { return 0; } }
		public static int graphicsShaderLevel { get { return 0; } }

		public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
		public static int processorCount { get { return Environment.ProcessorCount; } }

		public static string processorType
		{
			get
			{
				string info = ReadFirst("/proc/cpuinfo");
				if (info != null)
					foreach (string line in info.Split('\n'))
						if (line.StartsWith("model name"))
							return line.Substring(line.IndexOf(':') + 1).Trim();
				return RuntimeInformation.ProcessArchitecture.ToString();
			}
		}

		/// <summary>The memory in megabytes.</summary>
		public static int systemMemorySize
		{
			get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
		}
	}

	public enum DeviceType
	{
		Unknown = 0,
		Handheld = 1,
		Console = 2,
		Desktop = 3,
	}
}
