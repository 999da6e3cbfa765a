// Stand-in for UnityEngine.PlayerPrefs: keyed ints, floats and strings kept in
// <persistentDataPath>/UnityPlayerPrefs.json, written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		static Store s_Store;
		static string s_File;
		static readonly object s_Lock = new object();

		// The store of the current persistentDataPath (read again when the path changes).
		static Store Current()
		{
			string file = Path.Combine(Application.persistentDataPath, "UnityPlayerPrefs.json");
			if (s_Store == null || s_File != file)
			{
				s_File = file;
				s_Store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
			}
			return s_Store;
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			lock (s_Lock) { int v; return Current().ints.TryGetValue(key, out v) ? v : defaultValue; }
		}

		/// <summary>
		/// Unity also has SetFloat, but this stub has none, so floats come only from a file already
		/// on disk.
		/// </summary>
		public static float GetFloat(string key, float defaultValue = 0f)
		{
			lock (s_Lock) { float v; return Current().floats.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static string GetString(string key, string defaultValue = "")
		{
			lock (s_Lock) { string v; return Current().strings.TryGetValue(key, out v) ? v : defaultValue; }
		}

		public static void SetInt(string key, int value)
		{
			lock (s_Lock) { Store s = Current(); Remove(s, key); s.ints[key] = value; Write(); }
		}

		public static void SetString(string key, string value)
		{
			lock (s_Lock) { Store s = Current(); Remove(s, key); s.strings[key] = value; Write(); }
		}

		public static bool HasKey(string key)
		{
			lock (s_Lock) { Store s = Current(); return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock) { Remove(Current(), key); Write(); }
		}

		public static void DeleteAll()
		{
			lock (s_Lock) { Current(); s_Store = new Store(); Write(); }
		}

		public static void Save()
		{
			// Unity defers writing until Save or quit, but here each change has already written
			// the file, so Save only writes it again.
			lock (s_Lock) { Current(); Write(); }
		}

		static void Remove(Store s, string key)
		{
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
		}

		static void Write()
		{
			File.WriteAllText(s_File, JsonConvert.SerializeObject(s_Store));
		}
	}
}
