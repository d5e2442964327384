/*
 * Records or replays a motorcycle's ground-plane position and yaw as numbered keyframes stored in
 * PlayFab user data under "ReplayTest". Awake chooses the role from the game manager's
 * replayRunRecord flag and the object's name, then either creates an empty JsonObject for
 * recording or requests the saved replay. Recording adds entries "r0", "r1", … each holding [posX,
 * posZ, rotY], and SaveRun uploads them once keyframe reaches maxKeyframe. Playback starts only
 * after the asynchronous load sets hasData. Frames then drive a timed linear leg, a direct target,
 * or a Catmull-Rom path through nodes. Timing comes from Update every _timePerUpdate seconds when
 * rayWinterlich is true, and otherwise from FixedUpdate every timestep physics steps.
 */
using PlayFab;
using PlayFab.ClientModels;
using PlayFab.Json;
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class ReplayController : MonoBehaviour
{

    //MODULE ATTRIBUTES
    private bool catmullReplay = false;
    /// <summary>
    /// When true, Update records, or plays back interpolating between saved frames, and
    /// FixedUpdate does nothing; when false, FixedUpdate records or picks the playback frames.
    /// </summary>
    public bool rayWinterlich = true;
    public int delay = 10;
    public bool finished = false;
    /// <summary>
    /// Copied from the game manager in Awake. It scales the rotation easing in direct-target
    /// playback and the travel speed along the spline.
    /// </summary>
    public float replaySpeedMultiplier;
    public bool isRecordingRun;
    /// <summary>
    /// Number of FixedUpdate calls per keyframe when rayWinterlich is false.
    /// </summary>
    public int timestep;
    /// <summary>
    /// Interval between recorded frames and the length of each playback leg in the Update-driven
    /// mode.
    /// </summary>
    private float _timePerUpdate = 0.2f;
    private int lastTimestep;
    private int currentTimestep;
    private float _nextBroadcastTime;
    /// <summary>
    /// Index used to build keys "r" + keyframe. Both modes stop advancing it at maxKeyframe.
    /// </summary>
    public int keyframe = 0;
    /// <summary>
    /// With the 0.2 s interval, 200 frames (r0 to r199) cover about 40 seconds of riding.
    /// </summary>
    public int maxKeyframe = 200;
    public int currentSeg = 0;
    public Transform replayer;
    public Vector3 replayerTargetPos;
    public Quaternion replayerTargetRot;
    Vector3 replayerCurrentPos;
    Quaternion replayerCurrentRot;

    /// <summary>
    /// Start and end of the current interpolation leg that Update blends between, set by
    /// SetBikeInformation.
    /// </summary>
    private Vector3 _startPos;
    private Vector3 _destinationPos;

    private Quaternion _startRot;
    private Quaternion _destinationRot;
    private float _lastUpdateTime;

    public bool activeFrame;

    public bool timeOut = false;

    /// <summary>
    /// In playback each node holds (posX, posZ, rotY), so x and y are ground-plane coordinates and
    /// z is the yaw angle.
    /// </summary>
    public Vector3[] nodes;
    private float transition;
    private bool isCompleted;
    public bool hasData;

    public Material CafeMat;
    public Material Main;
    public Material Sec;
    public Material Det;
    public Material Frm;
    GameObject playerBike;

    public float replayBikeAlfa = 1f;

    JSONNode replayDataJson;
    JSONNode recordDataJson;
    JsonObject replayRunJson;
    JSONArray dataR;
    /// <summary>
    /// Captured once in Awake. Every replayed position uses this height, so vertical motion is
    /// never recorded or replayed.
    /// </summary>
    float initialYpos;

    void Awake()
    {
        replaySpeedMultiplier = gameManagerSingleton.Instance.replaySpeedMultiplier;
        timestep = gameManagerSingleton.Instance.replayTimestep;

        // In record mode only MotorcycleControlPrefab records and every other object with this
        // component is deactivated. In playback mode the roles are reversed.
        if (gameManagerSingleton.Instance.replayRunRecord)
        {
            if (gameObject.name == "MotorcycleControlPrefab")
            {
                isRecordingRun = true;
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (gameObject.name == "MotorcycleControlPrefab")
            {
                // Disabling the component stops its Update and FixedUpdate, but the rest of this
                // Awake still runs for this object.
                gameObject.GetComponent<ReplayController>().enabled = false;
            }
            else
            {
                isRecordingRun = false;
            }

        }
        //replay variables
        replayer = gameObject.GetComponent<Transform>();
        initialYpos = replayer.position.y;
        replayerCurrentPos = replayer.position;
        replayerCurrentRot = replayer.rotation;
        // Targets start equal to the current pose, so direct-target playback holds still until
        // data arrives.
        replayerTargetPos = replayerCurrentPos;
        replayerTargetRot = replayerCurrentRot;

        // Seeds the first leg with the current spot as both start and destination.
        SetBikeInformation(replayer.position.x, replayer.position.z, 0, 0, replayer.rotation.eulerAngles.y);
        if (!isRecordingRun)
        {
            // Allocated before the request because PopulateCatmullNodes writes into it from the
            // load callback.
            nodes = new Vector3[maxKeyframe];
            GetUserData();

        }
        else
        {
            PrepareRecording();

        }

    }

    /// <summary>
    /// Begins a new leg from the replayer's present pose to (posX, initialYpos, posZ) with yaw
    /// rotY. Resetting _lastUpdateTime restarts Update's pct at 0. The two velocity arguments are
    /// not read.
    /// </summary>
    public void SetBikeInformation(float posX, float posZ, float velX, float velY, float rotY)
    {

        _startPos = replayer.position;
        _startRot = replayer.rotation;
        _destinationPos = new Vector3(posX, initialYpos, posZ);
        _destinationRot = Quaternion.Euler(0, rotY, 0);

        _lastUpdateTime = Time.time;
        Debug.Log(posX);
    }


    void Start()
    {
        playerBike = gameManagerSingleton.Instance.playerMotorcycle;
    }

    /// <summary>
    /// Counts physics steps. With timestep 5, steps 5, 10, 15, and so on are keyframe steps and set
    /// activeFrame; all others clear it.
    /// </summary>
    void FixedUpdate()
    {
        if (!rayWinterlich)
        {
            currentTimestep++;
            if (currentTimestep >= timestep)
            {
                //recording or playback   
                currentTimestep = 0;
                activeFrame = true;
                replayerCurrentPos = replayer.position;
                replayerCurrentRot = replayer.rotation;
                if (keyframe < maxKeyframe)
                {

                    keyframe++;

                }
                if (!timeOut)
                {

                    // Reaching maxKeyframe while recording sets timeOut, and that flag keeps this
                    // block from running again.
                    if ((isRecordingRun) && (keyframe >= maxKeyframe) && (!timeOut))
                    {

                        timeOut = true;
                        Debug.Log("Time Out");
                        SaveRun();
                    }


                    if (isRecordingRun)
                    {
                        RecordFrame();
                    }
                    else
                    {

                        if (!catmullReplay)
                        {
                            PlayBackFrame();
                        }

                    }
                }
            }
            else
            {
                activeFrame = false;
            }

            // In non-spline playback this runs every physics step, not only on keyframe steps,
            // refreshing the target from the current keyframe.
            if ((!catmullReplay) && (!isRecordingRun))
            {

                PlayBackFrame();
            }

        }
    }
    void Update()
    {
        if (!finished)
        {

            if (isRecordingRun && rayWinterlich)
            {

                // Records one frame whenever Time.time passes _nextBroadcastTime, then schedules
                // the next one 0.2 s later.
                if (keyframe < maxKeyframe)
                {
                    if (Time.time > _nextBroadcastTime)
                    {
                        replayerCurrentPos = replayer.position;
                        replayerCurrentRot = replayer.rotation;
                        RecordFrame();
                        _nextBroadcastTime = Time.time + _timePerUpdate;
                        keyframe++;

                    }

                }
                else
                {
                    // finished stops all further Update work for this component, so the run is
                    // saved only once.
                    finished = true;
                    Debug.Log("End Recording");
                    SaveRun();
                }


            }

            if (!isRecordingRun)
            {
                if (rayWinterlich)
                {
                    // Once loaded, each 0.2 s leg ends by starting the next one, toward the next frame.
                    if (hasData && Time.time > _lastUpdateTime + _timePerUpdate)
                    {
                        RayPlayBack();
                        keyframe++;
                    }
                    // Fraction of the current leg that has elapsed. For example, 0.1 s into a 0.2
                    // s leg gives 0.5, halfway. Values above 1 snap to the destination.
                    float pct = (Time.time - _lastUpdateTime) / _timePerUpdate;

                    if (pct <= 1)
                    {
                        Vector3 newPos = Vector3.Lerp(_startPos, _destinationPos, pct);
                        replayer.position = newPos;

                        Quaternion newRot = Quaternion.Slerp(_startRot, _destinationRot, pct);
                        replayer.rotation = newRot;
                    }
                    else
                    {
                        replayer.position = _destinationPos;
                        replayer.rotation = _destinationRot;
                    }

                    Debug.Log("pct: " + pct);
                }
                else
                {
                    if (catmullReplay)
                    {
                        if ((hasData) && (!isCompleted))
                        {
                            CurveReplay();
                        }
                    }
                    else
                    {
                        Debug.Log("aaaaa");
                        // Position jumps straight to the target while rotation eases toward it at
                        // a rate of deltaTime times replaySpeedMultiplier.
                        replayer.position = replayerTargetPos;
                        replayer.rotation = Quaternion.Lerp(replayer.rotation, replayerTargetRot, Time.deltaTime * replaySpeedMultiplier);
                    }

                }
            }
        }
    }



    /// <summary>
    /// Reads frame "r" + keyframe. Once keyframe reaches maxKeyframe it rereads the last frame,
    /// maxKeyframe - 1, so the bike holds its final pose. The SimpleJSON entries convert implicitly
    /// to floats.
    /// </summary>
    void RayPlayBack()
    {
        if (hasData)
        {
            if (keyframe < maxKeyframe)
            {
                dataR = replayDataJson["r" + keyframe].AsArray;
            }
            else
            {
                dataR = replayDataJson["r" + (maxKeyframe - 1)].AsArray;
            }
            Debug.Log("Playback Ray Frame: " + keyframe);
            SetBikeInformation(dataR[0], dataR[1], 0, 0, dataR[2]);

        }

    }
    /// <summary>
    /// Advances along segment currentSeg at replaySpeedMultiplier divided by the segment's length,
    /// so ground speed stays roughly even. For example, a 4-unit segment at multiplier 2 grows by
    /// 0.5 per second and takes 2 s. A zero-length segment yields an infinite step and is passed on
    /// the next frame.
    /// </summary>
    void CurveReplay()
    {


        float dist = (new Vector2(nodes[currentSeg + 1].x, nodes[currentSeg + 1].y) - new Vector2(nodes[currentSeg].x, nodes[currentSeg].y)).magnitude;
        transition += Time.deltaTime * 1f / dist * replaySpeedMultiplier;
        if (transition > 1f)
        {
            // Any overshoot past 1 is dropped, and the next segment starts from its beginning.
            transition = 0;
            currentSeg++;
            Debug.Log("KeyFrame: " + keyframe + "Segment: " + currentSeg);
            // The last segment ends at the final node, after which isCompleted stops all further
            // calls.
            if (currentSeg == nodes.Length - 1)
            {
                isCompleted = true;
                return;
            }

        }

        this.transform.position = CatmullPosition(currentSeg, transition);
        // Only yaw comes from the nodes; the current pitch and roll are kept.
        this.transform.rotation = Quaternion.Euler(replayer.rotation.eulerAngles.x, OrientationFloat(currentSeg, transition), replayer.rotation.eulerAngles.z);
    }


    /// <summary>
    /// Same yaw blend as OrientationFloat, but built as quaternions, so Quaternion.Lerp follows the
    /// shorter arc between the two yaws.
    /// </summary>
    public Quaternion Orientation(int seg, float ratio)
    {
        Quaternion startQuat = Quaternion.Euler(replayer.rotation.eulerAngles.x, nodes[seg].z, replayer.rotation.eulerAngles.z);
        Quaternion endQuat = Quaternion.Euler(replayer.rotation.eulerAngles.x, nodes[seg + 1].z, replayer.rotation.eulerAngles.z);

        return (Quaternion.Lerp(startQuat, endQuat, ratio));


    }

    public float OrientationFloat(int seg, float ratio)
    {
        return (Mathf.Lerp(nodes[seg].z, nodes[seg + 1].z, ratio));


    }
    /// <summary>
    /// Uniform Catmull-Rom curve between p1 and p2, using p0 and p3 as the neighbours that shape
    /// it. At ratio 0 the formula reduces to p1, and at ratio 1 to p2. The first segment repeats p1
    /// as p0 and the last repeats p2 as p3. Segment 0 reads nodes[2], so at least three nodes are
    /// needed.
    /// </summary>
    public Vector3 CatmullPosition(int seg, float ratio) //ratio of distance we are with relation to the line segment p1->p2
    {
        Vector2 p0;
        Vector2 p1;
        Vector2 p2;
        Vector2 p3;

        //special handling for the first segment

        if (seg == 0)
        {
            p0 = new Vector2(nodes[seg].x, nodes[seg].y);
            p1 = p0;
            p2 = new Vector2(nodes[seg + 1].x, nodes[seg + 1].y);
            p3 = new Vector2(nodes[seg + 2].x, nodes[seg + 2].y);

        }
        else if (seg == (nodes.Length - 2))
        {
            p0 = new Vector2(nodes[seg - 1].x, nodes[seg - 1].y);
            p1 = new Vector2(nodes[seg].x, nodes[seg].y);
            p2 = new Vector2(nodes[seg + 1].x, nodes[seg + 1].y);
            p3 = p2;

        }
        else
        {
            p0 = new Vector2(nodes[seg - 1].x, nodes[seg - 1].y);
            p1 = new Vector2(nodes[seg].x, nodes[seg].y);
            p2 = new Vector2(nodes[seg + 1].x, nodes[seg + 1].y);
            p3 = new Vector2(nodes[seg + 2].x, nodes[seg + 2].y);

        }

        float ratioSqrd = (ratio * ratio);
        float ratioCubed = ratioSqrd * ratio;

        float fx = .5f * ((2f * p1.x) + ((-p0.x + p2.x) * ratio) + ((2f * p0.x - 5f * p1.x + 4f * p2.x - p3.x) * ratioSqrd) + ((-p0.x + 3f * p1.x - 3f * p2.x + p3.x) * ratioCubed));
        float fy = .5f * ((2f * p1.y) + ((-p0.y + p2.y) * ratio) + ((2f * p0.y - 5f * p1.y + 4f * p2.y - p3.y) * ratioSqrd) + ((-p0.y + 3f * p1.y - 3f * p2.y + p3.y) * ratioCubed));

        // The curve's second coordinate becomes world z.
        return new Vector3(fx, initialYpos, fy);

    }



    /// <summary>
    /// Only sets the target pose; Update's direct-target branch applies it. Past the end it clamps
    /// to the last frame, as RayPlayBack does.
    /// </summary>
    void PlayBackFrame()
    {

        if (hasData)
        {
            if (keyframe < maxKeyframe)
            {
                dataR = replayDataJson["r" + keyframe].AsArray;

            }
            else
            {
                dataR = replayDataJson["r" + (maxKeyframe - 1)].AsArray;

            }

            Debug.Log("Playback Frame: " + keyframe);
            replayerTargetPos = new Vector3(dataR[0], initialYpos, dataR[1]);
            replayerTargetRot = Quaternion.Euler(replayer.rotation.eulerAngles.x, dataR[2], replayer.rotation.eulerAngles.z);
        }


    }


    /// <summary>
    /// PrepareRecording must have run first, since this adds to replayRunJson.
    /// </summary>
    void RecordFrame()
    {
        Debug.Log("Recording Frame: " + keyframe);

        // Rounds to two decimals. For example, 12.3456 becomes 1234.56, rounds to 1235, and gives
        // 12.35.
        float rotY = Mathf.Round((replayer.rotation.eulerAngles.y) * 100.0f) / 100.0f;
        float posX = Mathf.Round((replayer.position.x) * 100.0f) / 100.0f;
        float posZ = Mathf.Round((replayer.position.z) * 100.0f) / 100.0f;
        float[] replayEntry = { posX, posZ, rotY };
        replayRunJson.Add("r" + keyframe, replayEntry);

    }

    void PrepareRecording()
    {
        replayRunJson = new JsonObject();
    }

    /// <summary>
    /// Serializes every recorded frame into one string stored under "ReplayTest", replacing that
    /// key's earlier value. The call is asynchronous, and both callbacks only log.
    /// </summary>
    void SaveRun()
    {
        string recordJson = PlayFabSimpleJson.SerializeObject(replayRunJson);
        Debug.Log("Run Data: " + recordJson);
        var request = new UpdateUserDataRequest
        {
            Data = new Dictionary<string, string>
            {
                {"ReplayTest", recordJson},
            }
        };
        PlayFabClientAPI.UpdateUserData(request, result =>
        {
            Debug.Log("Successfully updated user data");

        }, error =>
        {
            Debug.Log("Got error updating user data");
            Debug.Log(error.GenerateErrorReport());

        });

    }

    /// <summary>
    /// Asynchronous: hasData stays false until the success callback finds "ReplayTest". Until then,
    /// every playback path skips its frame reads.
    /// </summary>
    void GetUserData()
    {
        var request = new GetUserDataRequest()
        {
            PlayFabId = gameManagerSingleton.Instance.playfabPlayerId,
            Keys = null
        };
        PlayFabClientAPI.GetUserData(request, result =>
        {
            Debug.Log("Got user data:");
            if (result.Data == null || !result.Data.ContainsKey("ReplayTest"))
            {
                Debug.Log("No Replay");
            }
            else
            {
                string replayData = result.Data["ReplayTest"].Value;
                replayDataJson = JSON.Parse(replayData);
                hasData = true;
                PopulateCatmullNodes();
                Debug.Log("Populated Catmull");
            }
        }, error =>
        {
            Debug.Log("Got error retrieving user data:");
            Debug.Log(error.GenerateErrorReport());
        });

    }

    void PopulateCatmullNodes()
    {
        // Copies frames r1 through r(maxKeyframe - 2), such as r1 to r198 for 200, into the same
        // node indices.
        for (int i = 1; i < (maxKeyframe - 1); i++)
        {

            dataR = replayDataJson["r" + i].AsArray;
            nodes[i] = new Vector3(dataR[0], dataR[1], dataR[2]);

        }

    }


}
