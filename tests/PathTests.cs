using System.Linq;
using UnityEngine;
using Xunit;

public class PathTests
{
	static GameObject Piece(string name) { return Piece<PathScript>(name); }

	static GameObject Piece<T>(string name) where T : MonoBehaviour
	{
		var piece = new GameObject(name);
		piece.AddComponent<T>();
		var box = piece.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.center = new Vector3(0, 0, 5);
		box.size = new Vector3(8, 2, 9.5f);
		var end = new GameObject("End");
		end.transform.SetParent(new GameObject("Ends").transform);
		end.transform.parent.SetParent(piece.transform);
		end.transform.localPosition = new Vector3(0, 0, 10);
		return Host.Prefab(piece);
	}

	[Fact]
	public void EndlessPathLaysPiecesAndPoolsThePieceLeftBehind()
	{
		TestHost.Fresh();
		GameObject player = null;
		PathManager manager = null;
		Host.AddScene("Endless", () =>
		{
			var start = new GameObject("Start");
			new GameObject("Ends").transform.SetParent(start.transform);
			new GameObject("End").transform.SetParent(start.transform.GetChild(0));
			manager = new GameObject("PathManager").AddComponent<PathManager>();
			manager.tilePrefabs = new[] { Piece("PathLeft"), Piece("PathStraight"), Piece("PathRight"), Piece("PathCrossRoad") };
			manager.currentTile = start;
			player = new GameObject("Player") { tag = "Player" };
			player.AddComponent<Rigidbody>();
			player.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
			player.transform.position = new Vector3(0, 0, 5);
		});
		Host.LoadFirstScene();
		Host.Frame();

		var laid = Host.Objects().Where(o => o.activeSelf && o.GetComponent<PathScript>() != null).ToList();
		Assert.Equal(50, laid.Count);
		Assert.Equal(Enumerable.Range(0, 50).Select(i => i * 10f), laid.Select(o => o.transform.position.z).OrderBy(z => z));
		Assert.Equal(350, manager.LeftTiles.Count + manager.StraightTiles.Count + manager.RightTiles.Count + manager.CrossRoadTiles.Count);

		GameObject first = laid.Single(o => o.transform.position.z == 0f);
		Host.Run(0.1f);
		player.transform.position = new Vector3(0, 0, -20);
		Host.Run(0.1f);
		Assert.Equal(51, Host.Objects().Count(o => o.activeSelf && o.GetComponent<PathScript>() != null));
		Assert.True(first.activeSelf);

		Host.Run(2f);
		Assert.False(first.activeSelf);
		string pool = first.name.Replace("(Clone)", "");
		var stack = pool == "PathLeft" ? manager.LeftTiles : pool == "PathStraight" ? manager.StraightTiles : pool == "PathRight" ? manager.RightTiles : manager.CrossRoadTiles;
		Assert.Same(first, stack.Peek());
		Assert.Empty(Host.Errors);
	}

	[Fact]
	public void AFallingTileDropsAfterASecondAndIsPooledKinematicAgain()
	{
		TestHost.Fresh();
		GameObject player = null, tile = null;
		PathManager manager = null;
		Host.AddScene("Tiles", () =>
		{
			manager = new GameObject("PathManager").AddComponent<PathManager>();
			manager.tilePrefabs = new[] { Piece("PathLeft"), Piece("PathStraight"), Piece("PathRight"), Piece("PathCrossRoad") };
			manager.currentTile = manager.tilePrefabs[1];
			tile = Piece<TileScript>("LeftTile");
			tile.AddComponent<Rigidbody>().isKinematic = true;
			tile = Object.Instantiate(tile);
			player = new GameObject("Player") { tag = "Player" };
			player.AddComponent<Rigidbody>();
			player.AddComponent<BoxCollider>();
			player.transform.position = new Vector3(0, 0, 5);
		});
		Host.LoadFirstScene();
		Host.Run(0.1f);
		int pooled = manager.LeftTiles.Count;
		player.transform.position = new Vector3(0, 0, -20);
		Host.Run(0.5f);
		Assert.True(tile.GetComponent<Rigidbody>().isKinematic);
		Host.Run(1f);
		Assert.False(tile.GetComponent<Rigidbody>().isKinematic);
		Host.Run(2f);
		Assert.False(tile.activeSelf);
		Assert.True(tile.GetComponent<Rigidbody>().isKinematic);
		Assert.Same(tile, manager.LeftTiles.Peek());
	}
}
