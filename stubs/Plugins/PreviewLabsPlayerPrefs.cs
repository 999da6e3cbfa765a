// Stand-in for PreviewLabs.PlayerPrefs (the file-backed PlayerPrefs replacement): string values by
// key held in memory and written by Flush to <persistentDataPath>/PlayerPrefs.txt, one
// "key<TAB>value" line each (tab, newline and backslash escaped). Encryption is not part of this
// stand-in: EnableEncryption(true) throws.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace PreviewLabs
{
	public static class PlayerPrefs
	{
		static Dictionary<string, string> s_Values;
		static string s_File;
		static readonly object s_Lock = new object();

		// The values of the current persistentDataPath (read again when the path changes).
		static Dictionary<string, string> Current()
		{
			string file = Path.Combine(UnityEngine.Application.persistentDataPath, "PlayerPrefs.txt");
			if (s_Values == null || s_File != file)
			{
				s_File = file;
				s_Values = new Dictionary<string, string>();
				if (File.Exists(file))
				{
					foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
					{
						int tab = line.IndexOf('\t');
						if (tab >= 0)
							s_Values[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
					}
				}
			}
			return s_Values;
		}

		public static bool HasKey(string key)
		{
			lock (s_Lock) { return Current().ContainsKey(key); }
		}

		public static string GetString(string key)
		{
			lock (s_Lock) { string v; return Current().TryGetValue(key, out v) ? v : ""; }
		}

		public static void SetString(string key, string value)
		{
			lock (s_Lock) { Current()[key] = value ?? ""; }
		}

		public static void DeleteKey(string key)
		{
			lock (s_Lock) { Current().Remove(key); }
		}

		public static void Flush()
		{
			lock (s_Lock)
			{
				StringBuilder sb = new StringBuilder();
				foreach (KeyValuePair<string, string> kv in Current())
					sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
				File.WriteAllText(s_File, sb.ToString(), Encoding.UTF8);
			}
		}

		public static void EnableEncryption(bool enabled)
		{
			if (enabled)
				throw new NotSupportedException("PreviewLabs.PlayerPrefs stand-in: encryption is not available");
		}

		static string Escape(string s)
		{
			return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c == '\\' && i + 1 < s.Length)
				{
					c = s[++i];
					c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c;
				}
				sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
