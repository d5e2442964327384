/*
 * When the player leaves this tile's trigger, asks PathManager for the next tile. Two seconds
 * later it deactivates this tile and pushes it back onto the pool for its kind.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PathScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player")
        {
            PathManager.Instance.SpawnTile();
            StartCoroutine(FallDown());
        }
    }
    IEnumerator FallDown()
    {
        // The delay keeps the tile in place for a while after the player has left it.
        yield return new WaitForSeconds(2);

        // The kind is read from the object name, which Instantiate gives a "(Clone)" suffix. A
        // name that matches no case leaves the tile active and out of every pool.
        switch (gameObject.name)
        {
            case "PathStraight(Clone)":
                PathManager.Instance.StraightTiles.Push(gameObject);
                gameObject.SetActive(false);
                break;
            case "PathRight(Clone)":
                PathManager.Instance.RightTiles.Push(gameObject);
                gameObject.SetActive(false);
                break;
            case "PathLeft(Clone)":
                PathManager.Instance.LeftTiles.Push(gameObject);
                gameObject.SetActive(false);
                break;
            case "PathCrossRoad(Clone)":
                PathManager.Instance.CrossRoadTiles.Push(gameObject);
                gameObject.SetActive(false);
                break;
        }
    }
}
