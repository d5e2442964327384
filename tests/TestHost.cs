using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The one reset the tests share: the game keeps process statics, so each test starts
/// from a fresh engine, the game's statics as a new process has them, and its own save folder.</summary>
static class TestHost
{
	static readonly List<(FieldInfo field, object value)> gameStatics = typeof(gameManagerSingleton).Assembly.GetTypes()
		.Where(t => !t.IsGenericTypeDefinition)
		.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		.Where(f => !f.IsLiteral && !f.IsInitOnly)
		.Select(f => (f, f.GetValue(null))).ToList();

	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		Restart(dir);
		PlayFab.PlayFabClientAPI.ClearServer();
		return dir;
	}

	/// <summary>A new process on the same storage.</summary>
	public static void Restart(string dir)
	{
		Host.Reset(dir);
		UnityEngine.Random.InitState(7);
		foreach (var (field, value) in gameStatics) field.SetValue(null, value);
	}

	/// <summary>Starts the game as the example does and runs it to the main menu.</summary>
	public static gameManagerSingleton StartGame(string dir = null)
	{
		if (dir == null) Fresh(); else Restart(dir);
		return Boot();
	}

	/// <summary>Runs the start on the storage as it is.</summary>
	public static gameManagerSingleton Boot()
	{
		Scenes.Install();
		Host.LoadFirstScene();
		RunUntil(() => Application.loadedLevelName == "MainMenu");
		Host.Run(0.2f);
		return gameManagerSingleton.Instance;
	}

	public static void Key(KeyCode key) { Host.PressKey(key); Host.Frame(); Host.Frame(); }

	public static void RunUntil(Func<bool> done, float seconds = 10f)
	{
		for (float t = 0; t < seconds && !done(); t += Host.FrameTime) Host.Frame();
		Assert.True(done(), "timed out");
	}

	/// <summary>Loads a scene as the game does and runs it a few frames.</summary>
	public static void Load(string scene)
	{
		SceneManager.LoadScene(scene);
		Host.Run(0.2f);
		Assert.Equal(scene, Application.loadedLevelName);
	}

	public static void Press(string objectName, string method, object arg = null)
	{
		Assert.True(Scenes.Press(objectName, method, arg), "no active object " + objectName);
	}

	public static Text Text(string name) { return GameObject.Find(name).GetComponent<Text>(); }
}
