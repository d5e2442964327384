// Stand-in for Soomla's KeyValueStorage (the store SDK's key-value storage, behind the game's
// GameStorage): values kept in a file under Application.persistentDataPath, so progress
// survives a restart.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Soomla
{
	public static class KeyValueStorage
	{
		static readonly JsonFile<Dictionary<string, string>> file = new JsonFile<Dictionary<string, string>>(() => Path.Combine(Application.persistentDataPath, "soomla-kv.json"));

		static KeyValueStorage() { Host.Resetting += file.Forget; }

		public static string GetValue(string key) { return file.Value.TryGetValue(key, out string v) ? v : null; }
		public static void SetValue(string key, string val) { file.Value[key] = val; file.Save(); }
		public static void DeleteKeyValue(string key) { if (file.Value.Remove(key)) file.Save(); }
	}
}
