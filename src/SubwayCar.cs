/*
 * Moves the car at 10 units per second along its own negative Z and keeps its first child's
 * renderer hidden until the car enters a trigger named "ShowSubway". Entering "HideSubway"
 * deactivates the car.
 */
using UnityEngine;

public class SubwayCar : MonoBehaviour
{
    float                           speed = 10f;
    Transform                       subwayTransform;
    Vector3                         startPos;
    Renderer                        rend;


    
    void Awake()
    {
        subwayTransform = transform;

        startPos = transform.localPosition;

        rend = subwayTransform.GetChild(0).GetComponent<Renderer>();
        rend.enabled = false;
    }

    void OnDisable()
    {
        rend.enabled = false;
        // Resetting to the Awake position on disable lets a re-enabled car replay its run from the
        // start.
        subwayTransform.localPosition = startPos;
    }

    void OnTriggerEnter(Collider other) 
    {
        if(other.gameObject.name == "ShowSubway")
        {
            rend.enabled = true;
        }
        else if(other.gameObject.name == "HideSubway")
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        transform.Translate(0, 0, -1 * speed * Time.deltaTime);
    }
}
