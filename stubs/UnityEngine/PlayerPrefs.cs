// Stand-in for UnityEngine.PlayerPrefs: ints kept in a file, one "key=value" a line, at the path that the
// PLAYERPREFS_PATH environment variable gives (else PlayerPrefs.prefs in the working folder); Save writes it.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, int> values;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.prefs"; }
		}

		static Dictionary<string, int> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, int>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int split = line.LastIndexOf('=');
							values[line.Substring(0, split)] = int.Parse(line.Substring(split + 1));
						}
					}
				}
				return values;
			}
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static int GetInt(string key, int defaultValue)
		{
			int value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value;
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void DeleteAll()
		{
			Values.Clear();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, int> pair in Values)
			{
				lines.Add(pair.Key + "=" + pair.Value);
			}
			File.WriteAllLines(FilePath, lines);
		}

		// Quitting writes the prefs, as Unity does, and the next start reads the file again.
		internal static void Reset()
		{
			if (values != null)
			{
				Save();
			}
			values = null;
		}
	}
}
