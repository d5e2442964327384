/*
 * When a Player-tagged collider leaves this tile's trigger, it asks PathManager for a new tile and
 * starts the tile falling. After one second physics takes over; two seconds later the tile is
 * stopped and hidden.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TileScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerExit(Collider other) {
        if(other.tag == "Player")
        {
            PathManager.Instance.SpawnTile();
            StartCoroutine(FallDown());
        }

    }

    IEnumerator FallDown()
    {
        yield return new WaitForSeconds(1);
        GetComponent<Rigidbody>().isKinematic = false;
        yield return new WaitForSeconds(2);
        // Only clones of LeftTile and RightTile are returned to their PathManager stack for reuse.
        // Any other tile keeps falling and stays active.
        switch(gameObject.name)
        {
            case "LeftTile(Clone)":
                PathManager.Instance.LeftTiles.Push(gameObject);
                // Made kinematic again before hiding, so a reused tile starts fixed in place.
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                gameObject.SetActive(false);
                break;
            case "RightTile(Clone)":
                PathManager.Instance.RightTiles.Push(gameObject);
                gameObject.GetComponent<Rigidbody>().isKinematic = true;
                gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
}
