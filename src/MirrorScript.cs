using UnityEngine;

/// <summary>
/// Places a mirror relative to the handlebar's mirror mount and toggles the mirror camera by
/// whether this is the "No Mirrors" object.
/// </summary>
public class MirrorScript : MonoBehaviour
{
    GameObject thisMirror;
    public bool leftMirror = true;
    public bool noMirror;
    public bool gripEndMirror;

    //Mirror pos
    public Transform handlebarMirrorPos;
    public Vector3 newMirrorPos;
    public Vector3 originalMirrorPos;

    public bool recheck;
    // Start is called before the first frame update
    void Awake()
    {
        thisMirror = gameObject;
        // Captured in Awake, before any offset is applied, so repeated SetMirrorPos calls add to
        // the base position rather than accumulating.
        originalMirrorPos = transform.localPosition;
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable()
    {
        // Subscribed on enable and removed on disable so hidden mirrors ignore handlebar changes.
        gameManagerSingleton.MirrorPositionChanged += SetMirrorPos;
        if (thisMirror.name == "No Mirrors")
        {
            
            gameManagerSingleton.Instance.CameraOff();
        }
        else
        {
            gameManagerSingleton.Instance.CameraOn();
            
        }
    }

    private void OnDisable()
    {
        gameManagerSingleton.MirrorPositionChanged -= SetMirrorPos;
    }
    public void SetMirrorPos()
    {
        //only way so far i can think of to set the gripend and handlebarend mirror positions correctly would be to use the if statement
        //this would get called throughout most of the game every time the player changes the customization
        //keeping this function, maybe it will help? either way it could be used for setting a different position in a future stage of the
        //project and it does work this way

        Transform[] handlebarKids = thisMirror.transform.parent.transform.parent.transform.parent.GetComponentsInChildren<Transform>();

        if (!gripEndMirror)
        {

            foreach (Transform child in handlebarKids)
            {
                // If several children match, the last one found is used; if none match,
                // handlebarMirrorPos keeps its previous value.
                if (child.gameObject.name == "MirrorPos")
                {
                    handlebarMirrorPos = child;
                }
            }
        }
        else
        {
            foreach (Transform childg in handlebarKids)
            {
                if (childg.gameObject.name == "GripEndMirrorPos")
                {
                    handlebarMirrorPos = childg;
                }
            }
        }

        

        // The mount's y and z are swapped into z and y because the mirror's local axes are rotated
        // against the mount's; the left side negates the y term to mirror across the bike.
        if (leftMirror)
        {
            newMirrorPos.x = originalMirrorPos.x + handlebarMirrorPos.localPosition.x;
            newMirrorPos.y = originalMirrorPos.y -handlebarMirrorPos.localPosition.z;
            newMirrorPos.z = originalMirrorPos.z + handlebarMirrorPos.localPosition.y;
            transform.localPosition = newMirrorPos;
        }
        else
        {
            newMirrorPos.x = originalMirrorPos.x + handlebarMirrorPos.localPosition.x;
            newMirrorPos.y = originalMirrorPos.y + handlebarMirrorPos.localPosition.z;
            newMirrorPos.z = originalMirrorPos.z + handlebarMirrorPos.localPosition.y;
            transform.localPosition = newMirrorPos;
        }

        if (gripEndMirror)
        {
            if (leftMirror)
            {
                gameObject.transform.localRotation = handlebarMirrorPos.localRotation;
            }
            else
            {
                // The right grip-end mirror negates x and z Euler angles to mirror the left
                // mount's rotation.
                gameObject.transform.localRotation = 
                    Quaternion.Euler(-handlebarMirrorPos.localEulerAngles.x, handlebarMirrorPos.localEulerAngles.y, -handlebarMirrorPos.localEulerAngles.z);
            }
        }
    }

    //for old version for reference
    public void SetMirrorPosOld()
    {
        handlebarMirrorPos = GameObject.Find("MirrorPos").transform;

        if (leftMirror)
        {
            newMirrorPos.x = originalMirrorPos.x + handlebarMirrorPos.localPosition.x;
            newMirrorPos.y = originalMirrorPos.y - handlebarMirrorPos.localPosition.z;
            newMirrorPos.z = originalMirrorPos.z + handlebarMirrorPos.localPosition.y;
            transform.localPosition = newMirrorPos;
        }
        else
        {
            newMirrorPos.x = originalMirrorPos.x + handlebarMirrorPos.localPosition.x;
            newMirrorPos.y = originalMirrorPos.y + handlebarMirrorPos.localPosition.z;
            newMirrorPos.z = originalMirrorPos.z + handlebarMirrorPos.localPosition.y;
            transform.localPosition = newMirrorPos;
        }
    }
}
