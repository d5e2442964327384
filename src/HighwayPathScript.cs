/*
 * Gives each road tile its turn angle, its timed traffic and its return to the manager's pools.
 * Awake caches child transforms and sets the angle from the object name. When a collider tagged
 * RoadSpawner enters, the tile reports itself to HighwayPathManager.GetActiveTile and starts a
 * timer that adds cars every 10 seconds while the rider stays. BikeExit stops that timer once the
 * next tile is entered. PushTile, sent by SpawnTile, clears nearby vehicles, returns the tile to
 * its stack and deactivates it.
 */
using UnityEngine;

public class HighwayPathScript : MonoBehaviour {
    /// <summary>
    /// Counts BikeExit calls.
    /// </summary>
    public int timesPopped;
    public bool randomizable;

    private Transform tileTransform;
    private Transform leftSide;
    private Transform rightSide;
    public GameObject wrongWayHose;

    private string tileName;


    /// <summary>
    /// Set in Awake from the name; a name not listed keeps the value set on the component.
    /// </summary>
    public int tileAngle;
    public bool firstTile;


    /// <summary>
    /// Zero means the rider is not on this tile and the traffic timer is off.
    /// </summary>
    public float timeEnteredTile;
    public float currentTimeInTile;

    /// <summary>
    /// Assigned by CreateTiles.
    /// </summary>
    public int tileID;

    void Awake()
    {
        tileTransform = this.transform;
        // Expects child 0 to hold the road at index 0, with the two sides at 1 and 2.
        leftSide = tileTransform.GetChild(0).transform.GetChild(1);
        rightSide = tileTransform.GetChild(0).transform.GetChild(2);
        wrongWayHose = tileTransform.GetChild(0).transform.GetChild(0).transform.GetChild(1).transform.gameObject;
        wrongWayHose.gameObject.layer = 10;

        tileName = this.gameObject.name;


        // Pooled tiles carry the "(Clone)" suffix that Instantiate appends; the delivery tile is
        // matched by its plain name.
        switch (name)
        {
            case "DeliveryEndTile":
                tileAngle = 0;
                break;
            case "StraightTileLOD(Clone)":
                tileAngle = 0;
                break;
            case "StraightTileTunnel(Clone)":
                tileAngle = 0;
                break;
            case "RightTurnTileLOD(Clone)":
                tileAngle = 90;
                break;
            case "LeftTurnTileLOD(Clone)":
                tileAngle = -90;
                break;
            case "HalfRightTurnTileLOD(Clone)":
                tileAngle = 45;
                break;
            case "HalfLeftTurnTileLOD(Clone)":
                tileAngle = -45;
                break;
        }
        // A nonzero start makes the timer run from the scene start on the first tile.
        if (firstTile) {
            timeEnteredTile = 0.001f;
        }

    }

    void Update()
    {
        // Example: entered at 20 s, the tile spawns a batch on the first frame after 30 s and
        // restarts the count from then.
        if (timeEnteredTile != 0)
        {
            currentTimeInTile = Time.time - timeEnteredTile;
            if (currentTimeInTile > 10)
            {
                timeEnteredTile = Time.time;
                HighwayPathManager.Instance.SpawnCars(gameObject, 0);
            }
        }
    }

    public void RandomizeTile()
    {
        // These messages need a receiver on both sides.
        if (randomizable) {
            leftSide.SendMessage("RandomizerRun");
            rightSide.SendMessage("RandomizerRun");
        }
    }

    void ClearRandomization()
    {
        if (randomizable) {
            leftSide.SendMessage("RandomizerClear");
            rightSide.SendMessage("RandomizerClear");

        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Skipping the active and last tiles keeps a second touch, or a touch on the tile just
        // left, from advancing the road again.
        if (other.tag == "RoadSpawner" && gameObject != HighwayPathManager.Instance.activeTile && gameObject != HighwayPathManager.Instance.lastTile)
        {

            HighwayPathManager.Instance.GetActiveTile(gameObject);
            wrongWayHose.SetActive(true);
            timeEnteredTile = Time.time;
            if (firstTile) {
                timeEnteredTile = 0.001f;
            }
         }
    }



    /// <summary>
    /// Sent by GetActiveTile to the tile just left; it undoes this tile's share of
    /// activeToLastTileAngle.
    /// </summary>
    public void BikeExit()
    {
        timesPopped++;
        timeEnteredTile = 0;
        wrongWayHose.SetActive(false);
        HighwayPathManager.Instance.activeToLastTileAngle -= tileAngle;
    }

    public int SendTileAngle()
    {
        return tileAngle;
    }

    public void PushCars(float radius)
    {
        // Every collider within radius of the tile's origin gets ClearCars, and objects without
        // that method are skipped.
        Collider[] colliders = Physics.OverlapSphere(gameObject.transform.position, radius);

        foreach (Collider hit in colliders)
        {
            hit.gameObject.SendMessage("ClearCars", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Sent by SpawnTile to recycle this tile. Turn tiles clear a wider radius than straights, half
    /// turns share the left and right stacks with full turns, the tunnel goes to the bridge stack,
    /// and delivery and demo tiles are only switched off.
    /// </summary>
    void PushTile()
    {
        timeEnteredTile = 0;
        if (timeEnteredTile == 0)
        {
            ClearRandomization();
            if (!gameManagerSingleton.Instance.tightTrack)
            {
                switch (name)
                {
                    case "DeliveryEndTile":
                        PushCars(250);
                        gameObject.SetActive(false);
                        break;
                    case "DemoTile":
                        PushCars(250);
                        gameObject.SetActive(false);
                        break;
                    case "StraightTileLOD(Clone)":
                        PushCars(250);
                        HighwayPathManager.Instance.HighwayStraightTiles.Push(gameObject);
                        break;
                    case "StraightTileTunnel(Clone)":
                        PushCars(250);
                        HighwayPathManager.Instance.HighwayBridgeTiles.Push(gameObject);
                        break;
                    case "RightTurnTileLOD(Clone)":
                        PushCars(350);
                        HighwayPathManager.Instance.HighwayRightTiles.Push(gameObject);
                        break;
                    case "LeftTurnTileLOD(Clone)":
                        PushCars(350);
                        HighwayPathManager.Instance.HighwayLeftTiles.Push(gameObject);
                        break;
                    case "HalfRightTurnTileLOD(Clone)":
                        PushCars(400);
                        HighwayPathManager.Instance.HighwayRightTiles.Push(gameObject);
                        break;
                    case "HalfLeftTurnTileLOD(Clone)":
                        PushCars(400);
                        HighwayPathManager.Instance.HighwayLeftTiles.Push(gameObject);
                        break;

                }
            }
            else
            {
                // On a tight track, turns clear smaller radii (160 and 180 instead of 350 and
                // 400).
                switch (name)
                {
                    case "DeliveryEndTile":
                        PushCars(250);
                        gameObject.SetActive(false);
                        break;
                    case "DemoTile":
                        PushCars(250);
                        gameObject.SetActive(false);
                        break;
                    case "StraightTileLOD(Clone)":
                        PushCars(250);
                        HighwayPathManager.Instance.HighwayStraightTiles.Push(gameObject);
                        break;
                    case "StraightTileTunnel(Clone)":
                        PushCars(250);
                        HighwayPathManager.Instance.HighwayBridgeTiles.Push(gameObject);
                        break;
                    case "RightTurnTileLOD(Clone)":
                        PushCars(160);
                        HighwayPathManager.Instance.HighwayRightTiles.Push(gameObject);
                        break;
                    case "LeftTurnTileLOD(Clone)":
                        PushCars(160);
                        HighwayPathManager.Instance.HighwayLeftTiles.Push(gameObject);
                        break;
                    case "HalfRightTurnTileLOD(Clone)":
                        PushCars(180);
                        HighwayPathManager.Instance.HighwayRightTiles.Push(gameObject);
                        break;
                    case "HalfLeftTurnTileLOD(Clone)":
                        PushCars(180);
                        HighwayPathManager.Instance.HighwayLeftTiles.Push(gameObject);
                        break;

                }
            }

            
            // A name not listed is still switched off, but it is not pooled.
            wrongWayHose.SetActive(false);
            gameObject.SetActive(false);

        }
    }
}
