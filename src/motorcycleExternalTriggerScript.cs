using UnityEngine;

/// <summary>
/// Keeps this trigger on the bike by copying its position each frame; rotation is not followed.
/// </summary>
public class motorcycleExternalTriggerScript : MonoBehaviour
{
    public Transform triggerTransform;
    public Transform motorcycleTransform;
    // Start is called before the first frame update
    void Start()
    {
        triggerTransform = transform;
        // Requires an object named "MotorcycleControlPrefab" to exist when Start runs.
        motorcycleTransform = GameObject.Find("MotorcycleControlPrefab").transform;
    }

    // Update is called once per frame
    void Update()
    {
        triggerTransform.position = motorcycleTransform.position;
    }
}
