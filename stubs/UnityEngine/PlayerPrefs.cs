// Stand-in for the Unity engine: PlayerPrefs, kept in the file PlayerPrefs.txt under
// Application.persistentDataPath (one "type<TAB>key<TAB>value" line each, escaped), read on first use
// and written on every change and on Save(), so a second start remembers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Holds every preference in one in-memory dictionary, filled lazily from the file, and
	/// rewrites the whole file from it on each Set, unlike Unity, which writes to disk only on Save
	/// or when the application quits.
	/// </summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, object> sValues;
		static string sFile;

		static Dictionary<string, object> Values
		{
			get
			{
				if (sValues != null) return sValues;
				sValues = new Dictionary<string, object>();
				sFile = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
				if (!File.Exists(sFile)) return sValues;
				foreach (string line in File.ReadAllLines(sFile, Encoding.UTF8))
				{
					string[] p = line.Split('\t');
					if (p.Length != 3) continue;
					string key = Unescape(p[1]), v = Unescape(p[2]);
					switch (p[0])
					{
						case "i": sValues[key] = int.Parse(v, CultureInfo.InvariantCulture); break;
						case "f": sValues[key] = float.Parse(v, CultureInfo.InvariantCulture); break;
						default: sValues[key] = v; break;
					}
				}
				return sValues;
			}
		}

		// Forgets what was read, so the next use reads the file under the current persistentDataPath.
		internal static void Reload() { sValues = null; }

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void Save()
		{
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
					: Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(sFile, sb.ToString(), new UTF8Encoding(false));
		}
	}
}
