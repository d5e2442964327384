using UnityEngine;

/// <summary>
/// Touching a trigger tagged RoadLowerLimit gives the bike a one-off upward impulse.
/// </summary>
public class PushBikeUpwards : MonoBehaviour
{
    private Rigidbody bikeBody; 
    // Start is called before the first frame update
    void Start()
    {
        bikeBody = gameObject.GetComponent<Rigidbody>();
    }
    void OnTriggerEnter(Collider other){
        if (other.gameObject.tag == "RoadLowerLimit"){
        bikeBody.AddForce(Vector3.up * 3f, ForceMode.Impulse);
        }
    }
}
