// Stand-in for the Unity engine: Application (platform, data paths, levels, quit, log callback).
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback s_logCallback;
		internal static bool HasLogCallback { get { return s_logCallback != null; } }
		static bool s_inLogCallback;

		/// <summary>The platform this runs on: the desktop player of this machine's system.</summary>
		public static RuntimePlatform platform
		{
			get
			{
				if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
					return RuntimePlatform.WindowsPlayer;
				if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
					return RuntimePlatform.OSXPlayer;
				return RuntimePlatform.LinuxPlayer;
			}
		}

		public static bool isEditor { get { return false; } }
		/// <summary>True until Application.Quit has ended the game.</summary>
		public static bool isPlaying { get { return !Player.s_quit; } }
		public static bool runInBackground { get; set; }
		/// <summary>Frames a second; a frame of Player.Frame lasts 1/targetFrameRate s of game time (1/30 s when not set).</summary>
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>The game's version as the assembly states it.</summary>
		public static string version
		{
			get
			{
				foreach (System.Reflection.Assembly a in AppDomain.CurrentDomain.GetAssemblies())
					if (a.GetName().Name == "Game")
						return a.GetName().Version.ToString();
				return "1.0";
			}
		}

		/// <summary>The folder kept between runs (Player.DataFolder), made when first asked for.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Player.DataFolder;
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>A cache folder under the data folder.</summary>
		public static string temporaryCachePath
		{
			get
			{
				string path = Path.Combine(Player.DataFolder, "Cache");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>This machine's language.</summary>
		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				switch (c.TwoLetterISOLanguageName)
				{
					case "zh":
						return c.Name.Contains("Hant") || c.Name.EndsWith("TW") || c.Name.EndsWith("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
					case "de": return SystemLanguage.German;
					case "fr": return SystemLanguage.French;
					case "ja": return SystemLanguage.Japanese;
					case "ko": return SystemLanguage.Korean;
					case "ru": return SystemLanguage.Russian;
					case "es": return SystemLanguage.Spanish;
					case "pt": return SystemLanguage.Portuguese;
					case "it": return SystemLanguage.Italian;
					case "ar": return SystemLanguage.Arabic;
					case "tr": return SystemLanguage.Turkish;
					case "th": return SystemLanguage.Thai;
					case "vi": return SystemLanguage.Vietnamese;
					case "id": return SystemLanguage.Indonesian;
					case "nl": return SystemLanguage.Dutch;
					case "pl": return SystemLanguage.Polish;
					case "en": return SystemLanguage.English;
					case "iv": return SystemLanguage.English;
					default: return SystemLanguage.Unknown;
				}
			}
		}

		//! Levels -----------------------------------------------------------------------------------------

		/// <summary>Loads the scene registered under that name at the start of the next frame.</summary>
		public static void LoadLevel(string name) { Player.RequestLevel(name); }
		public static void LoadLevel(int index) { Player.RequestLevel(index); }

		public static string loadedLevelName { get { return Player.s_loadedLevelName; } }
		public static int loadedLevel { get { return Player.s_loadedLevel; } }

		/// <summary>Ends the game at the end of this frame (OnApplicationQuit first); isPlaying turns false.</summary>
		public static void Quit() { Player.s_quitRequested = true; }

		/// <summary>Opens the address with the system's handler for it.</summary>
		public static void OpenURL(string url)
		{
			try
			{
				Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
			}
			catch (Exception e)
			{
				Debug.LogWarning("OpenURL " + url + ": " + e.Message);
			}
		}

		//! Log ------------------------------------------------------------------------------------------------

		[Obsolete("Application.RegisterLogCallback is deprecated. Use Application.logMessageReceived instead.")]
		public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }

		internal static void ReportLog(string condition, string stackTrace, LogType type)
		{
			if (s_logCallback == null || s_inLogCallback)
				return;
			s_inLogCallback = true;
			try
			{
				s_logCallback(condition, stackTrace, type);
			}
			finally
			{
				s_inLogCallback = false;
			}
		}

		internal static void Reset()
		{
			s_logCallback = null;
			runInBackground = false;
			targetFrameRate = -1;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		OSXWebPlayer = 3,
		OSXDashboardPlayer = 4,
		WindowsWebPlayer = 5,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hungarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42,
	}
}
