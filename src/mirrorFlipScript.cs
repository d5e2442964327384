/*
 * Sizes its own trigger box from a sibling mesh and switches its object off when a collider tagged
 * Player, RoadSpawner or Mirrors enters.
 */
using UnityEngine;

public class mirrorFlipScript : MonoBehaviour
{
    public float carWidth;
    public Vector3 carDimensions;
    // Start is called before the first frame update
    void Start()
    {
        carDimensions = transform.parent.GetChild(0).transform.GetChild(0).gameObject.GetComponent<MeshFilter>().mesh.bounds.size;


        BoxCollider triggerBox = this.gameObject.GetComponent<BoxCollider>();
        // Width is the mesh x plus 0.5, height is kept, and depth takes the mesh bounds y minus
        // 1.5.
        triggerBox.size = new Vector3(carDimensions.x + .5f, 
            triggerBox.size.y, carDimensions.y - 1.5f);
    }
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "RoadSpawner" || other.gameObject.tag == "Mirrors")
        {
            this.gameObject.SetActive(false);
        }

    }

    
}
