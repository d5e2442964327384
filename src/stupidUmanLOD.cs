/*
 * Gives an NPC a random hair colour, animation clip, direction and speed on Awake. While enabled,
 * every 0.4 s it turns the animator and skinned renderers off once SqrDistanceXZ to the motorcycle
 * exceeds 6400, and turns them back on when the NPC is within that distance. Killed hands the
 * collected bone bodies to physics.
 */
using UnityEngine;
using UnityEngine.Animations;

public class stupidUmanLOD : MonoBehaviour
{
    Transform motorcycleTransform;
    public float distanceFromPlayer;

    Animator anim;

    public Color hairColor;

    Transform tr;
    public bool visible = true;
    public bool randomSpawnNPC = true;

    public Component[] boneRig;

    SkinnedMeshRenderer skinnedMeshRenderer;

    public bool kill;

    void Awake()
    {
        tr = transform;

        // Keeps the parent object across scene loads when randomSpawnNPC is set, so such an NPC
        // needs a parent.
        if(randomSpawnNPC)
        DontDestroyOnLoad(tr.parent.gameObject);

        // The integer Random.Range excludes its maximum, so any index of the hairColor array can
        // be picked.
        hairColor = gameManagerSingleton.Instance.hairColor[Random.Range(0, gameManagerSingleton.Instance.hairColor.Length)];

        anim = GetComponent<Animator>();
        // Picks a clip from 0 to 4; Random.Range(0,2) below yields 0 or 1, which acts as a coin
        // flip for the direction.
        anim.SetInteger("animationClip", Random.Range(0,5));

        if(Random.Range(0,2) == 0)
        anim.SetBool("directionDown", false);
        else
        {
            anim.SetBool("directionDown", true);
            
        }

        // Gives a playback speed between 0.6 and 1.0.
        anim.speed = 0.6f + 0.4f * Random.value;

        for (int i = 0; i < tr.childCount; i++)
        {
            skinnedMeshRenderer = tr.GetChild(i).gameObject.GetComponent<SkinnedMeshRenderer>();

            if(skinnedMeshRenderer != null)
            {
                foreach (Material material in skinnedMeshRenderer.materials)
                {
                    // Renderer.materials returns per-renderer copies whose names end in "
                    // (Instance)", so only this NPC's hair changes colour.
                    if(material.name == "hair (Instance)")
                    {
                        material.color = hairColor;
                    }
                }
            }
        }
        // Collected once, here, so that Killed can release every bone.
        boneRig = gameObject.GetComponentsInChildren(typeof (Rigidbody));
    }

    void OnEnable()
    {
        FindMotorcycle();
        // The first check runs at once on enable and then repeats every 0.4 s until OnDisable
        // cancels it.
        InvokeRepeating("CheckDistanceFromPlayer", 0f, 0.4f);
    }

    void OnDisable()
    {
        CancelInvoke();
    }

    void FindMotorcycle()
    {
        GameObject motoControl = GameObject.Find("MotorcycleControlPrefab");
        if(motoControl != null)
        {
            motorcycleTransform = motoControl.transform;
        }
        else
        {
            // With no motorcycle found, the NPC measures against itself, so its distance is zero
            // and it stays visible.
            motorcycleTransform = transform;
        }
    }

    void CheckDistanceFromPlayer()
    {
        if(motorcycleTransform == null)
        {
            FindMotorcycle();
        }

        distanceFromPlayer = tr.position.SqrDistanceXZ(motorcycleTransform.position);

        if(distanceFromPlayer > 6400f)
        {
            // anim.enabled doubles as the visibility state, so the renderers are walked only when
            // that state flips.
            if(anim.enabled == true)
            {
                anim.enabled = false;
                visible = false;
                foreach (SkinnedMeshRenderer renderer in tr.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    renderer.enabled = false;
                }
            }
        }
        else
        {
            if(anim.enabled == false)
            {
                anim.enabled = true;
                visible = true;
                foreach (SkinnedMeshRenderer renderer in tr.GetComponentsInChildren<SkinnedMeshRenderer>())
                {
                    renderer.enabled = true;
                }
            }
        }
    }

    public void Killed()
    {
        // The animator goes off first so it no longer drives the bones, and the distance check
        // stops so it does not turn it back on; then the bodies turn non-kinematic and fall.
        CancelInvoke();
        anim.enabled = false;
        foreach (Rigidbody boneRigidBody in boneRig)
        {
            boneRigidBody.isKinematic = false;
        }
    }
}
