// Stand-in for the PlayFab client SDK (the game's server, not rebuilt): sign-in by custom id,
// the server's clock and per-player data kept in a file beside the save folder, so a player
// who reinstalls finds the cloud save again. Answers arrive a frame later, as the real service
// answers later.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
	public class PlayFabError
	{
		public string ErrorMessage { get; set; }
		public string GenerateErrorReport() { return ErrorMessage; }
	}

	public static class PlayFabClientAPI
	{
		static readonly JsonFile<Dictionary<string, Dictionary<string, string>>> file = new JsonFile<Dictionary<string, Dictionary<string, string>>>(
			() => Path.Combine(Path.GetDirectoryName(Path.GetFullPath(Application.persistentDataPath)), "game-server.json"));
		static string signedIn;
		/// <summary>Moves the server's clock from the machine's UTC clock (a test's own setting).</summary>
		public static TimeSpan ClockOffset { get; set; }
		/// <summary>While false, every call fails as when the server can't be reached (set by a test or the example's offline command).</summary>
		public static bool Reachable { get; set; } = true;

		static PlayFabClientAPI() { Host.Resetting += () => { signedIn = null; ClockOffset = TimeSpan.Zero; Reachable = true; }; }

		/// <summary>The data the server keeps for a player (null when the player has none).</summary>
		public static Dictionary<string, string> PlayerData(string playFabId) { return playFabId != null && file.Value.TryGetValue(playFabId, out var d) ? d : null; }
		/// <summary>Forgets every player, as a fresh server would.</summary>
		public static void ClearServer() { file.Value.Clear(); file.Save(); }

		static void Later(Action answer) { Answers.Queue(answer); }

		static bool Fails<E>(Action<PlayFabError> onError, bool needsSignIn)
		{
			if (Reachable && (!needsSignIn || signedIn != null)) return false;
			Later(() => onError?.Invoke(new PlayFabError { ErrorMessage = Reachable ? "Must be logged in to call this method" : "Cannot resolve destination host" }));
			return true;
		}

		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (Fails<LoginResult>(errorCallback, false)) return;
			string id = "PF" + ((uint)StableHash(request.CustomId)).ToString("X8");
			bool created = !file.Value.ContainsKey(id);
			if (created && !request.CreateAccount)
			{
				Later(() => errorCallback?.Invoke(new PlayFabError { ErrorMessage = "User not found" }));
				return;
			}
			if (created) { file.Value[id] = new Dictionary<string, string>(); file.Save(); }
			signedIn = id;
			Later(() => resultCallback?.Invoke(new LoginResult { PlayFabId = id, NewlyCreated = created }));
		}

		public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (Fails<GetTimeResult>(errorCallback, true)) return;
			DateTime now = DateTime.UtcNow + ClockOffset;
			Later(() => resultCallback?.Invoke(new GetTimeResult { Time = now }));
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (Fails<UpdateUserDataResult>(errorCallback, true)) return;
			Dictionary<string, string> data = file.Value[signedIn];
			if (request.Data != null) foreach (var kv in request.Data) data[kv.Key] = kv.Value;
			if (request.KeysToRemove != null) foreach (string k in request.KeysToRemove) data.Remove(k);
			file.Save();
			Later(() => resultCallback?.Invoke(new UpdateUserDataResult()));
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null)
		{
			if (Fails<GetUserDataResult>(errorCallback, true)) return;
			Dictionary<string, string> data = PlayerData(request.PlayFabId ?? signedIn) ?? new Dictionary<string, string>();
			var result = new GetUserDataResult { PlayFabId = request.PlayFabId ?? signedIn, Data = new Dictionary<string, UserDataRecord>() };
			foreach (var kv in data)
				if (request.Keys == null || request.Keys.Contains(kv.Key))
					result.Data[kv.Key] = new UserDataRecord { Value = kv.Value, LastUpdated = DateTime.UtcNow };
			Later(() => resultCallback?.Invoke(result));
		}

		static int StableHash(string s)
		{
			unchecked { int h = 23; foreach (char c in s ?? "") h = h * 31 + c; return h; }
		}
	}

	/// <summary>Delivers the server's answers on the next frame, from an object kept across scenes.</summary>
	class Answers : MonoBehaviour
	{
		static readonly List<Action> waiting = new List<Action>();
		static Answers runner;
		static Answers() { Host.Resetting += () => { waiting.Clear(); runner = null; }; }

		internal static void Queue(Action answer)
		{
			waiting.Add(answer);
			if (runner == null)
			{
				var go = new GameObject("PlayFabHttp");
				runner = go.AddComponent<Answers>();
				DontDestroyOnLoad(go);
			}
		}

		void Update()
		{
			var due = waiting.ToList();
			waiting.Clear();
			foreach (Action a in due) a();
		}
	}
}

namespace PlayFab.ClientModels
{
	using System;
	using System.Collections.Generic;

	public class LoginWithCustomIDRequest { public string CustomId { get; set; } public bool CreateAccount { get; set; } public string TitleId { get; set; } }
	public class LoginResult { public string PlayFabId { get; set; } public bool NewlyCreated { get; set; } }
	public class GetTimeRequest { }
	public class GetTimeResult { public DateTime Time { get; set; } }
	public class UpdateUserDataRequest { public Dictionary<string, string> Data { get; set; } public List<string> KeysToRemove { get; set; } }
	public class UpdateUserDataResult { }
	public class GetUserDataRequest { public string PlayFabId { get; set; } public List<string> Keys { get; set; } }
	public class GetUserDataResult { public string PlayFabId { get; set; } public Dictionary<string, UserDataRecord> Data { get; set; } }
	public class UserDataRecord { public string Value { get; set; } public DateTime LastUpdated { get; set; } }
}

namespace PlayFab.Json
{
	using System.Collections.Generic;
	using System.Text.Json;

	/// <summary>A JSON object built key by key.</summary>
	public class JsonObject : Dictionary<string, object> { }

	public static class PlayFabSimpleJson
	{
		public static string SerializeObject(object json) { return JsonSerializer.Serialize(json); }
	}
}
