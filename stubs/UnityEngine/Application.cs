// Stand-in for UnityEngine.Application (paths, platform, Quit, level loading) with its enums, and the
// UnityEngine.SceneManagement namespace that some scripts import.
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum ThreadPriority
	{
		High = 4
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public static class Application
	{
		internal static string s_LoadedLevelName = "";

		// UNITY_PERSISTENT_DATA_PATH, else ~/.local/share/unity-standin; created when missing.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-standin");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

		public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static bool isEditor { get { return false; } }

		public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

		public static string loadedLevelName { get { return s_LoadedLevelName; } }

		// Nothing is opened on this host; the request is logged.
		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL (not opened): " + url);
		}

		// Ends the host's frame loop after this frame, with OnApplicationQuit sent to every script.
		public static void Quit()
		{
			EngineHost.s_QuitRequested = true;
		}

		// At the end of this frame (of the next one when asked between frames), destroys every object not
		// kept by DontDestroyOnLoad, then builds the level.
		public static void LoadLevel(string name)
		{
			EngineHost.RequestLoad(name, false, null);
		}

		public static void LoadLevelAdditive(string name)
		{
			EngineHost.RequestLoad(name, true, null);
		}

		// Done at the end of the next frame.
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLoad(name, false, op);
			return op;
		}

		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			AsyncOperation op = new AsyncOperation();
			EngineHost.RequestLoad(name, true, op);
			return op;
		}
	}
}

namespace UnityEngine.SceneManagement
{
	// Only imported by the scripts; this keeps the namespace in existence.
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}
}
