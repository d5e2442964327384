// Stand-in for Soomla's KeyValueStorage (the store SDK's key-value storage, behind the game's
// GameStorage): values kept in a file under Application.persistentDataPath, so progress
// survives a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Soomla
{
	public static class KeyValueStorage
	{
		static Dictionary<string, string> values;
		static string loadedFrom;

		static KeyValueStorage() { Host.Resetting += () => { values = null; loadedFrom = null; }; }

		static string FilePath => Path.Combine(Application.persistentDataPath, "soomla-kv.json");

		static Dictionary<string, string> Values()
		{
			if (values == null || loadedFrom != FilePath)
			{
				loadedFrom = FilePath;
				values = File.Exists(loadedFrom)
					? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
					: new Dictionary<string, string>();
			}
			return values;
		}

		static void Write()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
			File.WriteAllText(loadedFrom, JsonSerializer.Serialize(values));
		}

		public static string GetValue(string key) { return Values().TryGetValue(key, out string v) ? v : null; }
		public static void SetValue(string key, string val) { Values()[key] = val; Write(); }
		public static void DeleteKeyValue(string key) { if (Values().Remove(key)) Write(); }
	}
}
