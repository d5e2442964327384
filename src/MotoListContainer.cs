/*
 * Holds inspector-filled arrays of motorcycle, avatar and ragdoll prefabs, and exposes the scene's
 * instance through a static accessor that finds it on first use.
 */
using UnityEngine;

public class MotoListContainer : MonoBehaviour
{
    public GameObject[] motorcycleList; //vehicle types
    public GameObject[] avatarList; //avatar types
    public GameObject[] ragdollList; //vehicle ragdolls

    private static MotoListContainer instance;

    public static MotoListContainer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<MotoListContainer>();
            }

            return instance;
        }
    }
}
