/*
 * Keeps four pools of inactive path tiles, one per prefab kind, and lays them end to end. Start
 * fills the pools and places fifty tiles. Each later SpawnTile call pops a random kind, activates
 * it and moves it to an attachment point on currentTile, which then becomes the new anchor. Tiles
 * come back to the pools from elsewhere through the public stack properties, so the stacks are
 * shared state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathManager : MonoBehaviour
{
    public GameObject[] tilePrefabs;
    public GameObject currentTile;

    /// <summary>
    /// Cached lazily by Instance, which searches the scene on first access.
    /// </summary>
    private static PathManager instance;
    private Stack<GameObject> leftTiles = new Stack<GameObject>();
    private Stack<GameObject> straightTiles = new Stack<GameObject>();
    private Stack<GameObject> rightTiles = new Stack<GameObject>();
    private Stack<GameObject> crossRoadTiles = new Stack<GameObject>();
    /// <summary>
    /// Exposed so used tiles can push themselves back for reuse.
    /// </summary>
    public Stack<GameObject> LeftTiles { get => leftTiles; set => leftTiles = value; }
    public Stack<GameObject> StraightTiles { get => straightTiles; set => straightTiles = value; }
    public Stack<GameObject> RightTiles { get => rightTiles; set => rightTiles = value; }
    public Stack<GameObject> CrossRoadTiles { get => crossRoadTiles; set => crossRoadTiles = value; }
    public static PathManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PathManager>();
            }
            return instance;
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        // Pools are filled before spawning, so the first fifty pops draw from stock without
        // topping up.
        CreateTiles(100);
        for (int i = 0; i < 50; i++)
        {
            SpawnTile();
        }
    }

    /// <summary>
    /// Each pass instantiates one of every kind, so an amount of 100 adds 400 inactive objects.
    /// tilePrefabs needs at least four entries, in left, straight, right, crossroad order.
    /// </summary>
    public void CreateTiles(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            leftTiles.Push(Instantiate(tilePrefabs[0]));
            straightTiles.Push(Instantiate(tilePrefabs[1]));
            rightTiles.Push(Instantiate(tilePrefabs[2]));
            crossRoadTiles.Push(Instantiate(tilePrefabs[3]));
            leftTiles.Peek().SetActive(false);
            straightTiles.Peek().SetActive(false);
            rightTiles.Peek().SetActive(false);
            crossRoadTiles.Peek().SetActive(false);
        }
    }
    public void SpawnTile()
    {
        // If any one pool is empty, all four get ten more, because the kind to pop is only picked
        // afterward.
        if(leftTiles.Count == 0 || straightTiles.Count == 0 || rightTiles.Count == 0 || crossRoadTiles.Count == 0)
        {
            CreateTiles(10);
        }
        // The integer overload excludes the upper bound, so index is 0 to 3, one value per pool.
        int index = Random.Range(0, 4);
        if (index == 0)
        {
            GameObject tile = leftTiles.Pop();
            tile.SetActive(true);
            // The new tile is placed at the first child of the current tile's first child.
            // currentTile must already be set before the first call.
            tile.transform.position = currentTile.transform.GetChild(0).transform.GetChild(0).position;
            currentTile = tile;
        }
        else if (index == 1)
        {
            GameObject tile = straightTiles.Pop();
            tile.SetActive(true);
            tile.transform.position = currentTile.transform.GetChild(0).transform.GetChild(0).position;
            currentTile = tile;
        }
        else if (index == 2)
        {
            GameObject tile = rightTiles.Pop();
            tile.SetActive(true);
            tile.transform.position = currentTile.transform.GetChild(0).transform.GetChild(0).position;
            currentTile = tile;
        }
        else if (index == 3)
        {
            GameObject tile = crossRoadTiles.Pop();
            tile.SetActive(true);
            tile.transform.position = currentTile.transform.GetChild(0).transform.GetChild(0).position;
            currentTile = tile;
        }
    }
}
