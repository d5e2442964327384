using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The one reset the tests share: the game keeps process statics, so each test starts
/// from a fresh engine and its own save folder.</summary>
static class TestHost
{
	public static string Fresh()
	{
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Path.GetRandomFileName());
		Directory.CreateDirectory(dir);
		Host.Reset(dir);
		return dir;
	}
}
