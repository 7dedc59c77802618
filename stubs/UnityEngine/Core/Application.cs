// Stand-in for UnityEngine.Application and Screen: plain settable values; OpenURL and ExternalCall are recorded.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		WindowsPlayer = 2,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		English = 10
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}

	public static class Application
	{
		public static readonly List<string> OpenedURLs = new List<string>();
		public static readonly List<string> ExternalCalls = new List<string>();

		/// <summary>
		/// Fixed here; Unity returns the version set in the player settings.
		/// </summary>
		public static string version => "1.0";
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static bool isEditor => false;
		public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
		public static bool runInBackground { get; set; }

		public static string persistentDataPath
		{
			get
			{
				// A temp folder per process, created on each read, rather than Unity's
				// per-platform data folder.
				string path = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only records the URL; Unity opens it in the browser or whichever app handles it.
		/// </summary>
		public static void OpenURL(string url) => OpenedURLs.Add(url);

		public static void ExternalCall(string functionName, params object[] args)
		{
			ExternalCalls.Add(functionName + "(" + string.Join(", ", args) + ")");
		}

		internal static void ResetValues()
		{
			OpenedURLs.Clear();
			ExternalCalls.Clear();
			platform = RuntimePlatform.LinuxPlayer;
			targetFrameRate = -1;
			backgroundLoadingPriority = ThreadPriority.Normal;
			runInBackground = false;
		}
	}

	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static bool fullScreen { get; set; }

		internal static void ResetValues()
		{
			width = 1080;
			height = 1920;
			fullScreen = false;
		}
	}
}
