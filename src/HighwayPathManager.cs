/*
 * Streams an endless highway by recycling pooled road tiles and vehicles. Start sets the lane
 * count from the game settings, fills four tile stacks and one vehicle stack, and lays tiles ahead
 * of the starting currentTile. After that, each tile the rider enters calls GetActiveTile. It
 * shifts the active, last and before-last references, sends BikeExit to the tile just left, and
 * calls SpawnTile. SpawnTile sends PushTile to the before-last tile so it returns to its stack,
 * attaches a new tile at the end of currentTile, and fills it with vehicles through SpawnCars.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HighwayPathManager : MonoBehaviour {


    /// <summary>
    /// When true, and while spawnedBikes is below maxBikes, CreateCars picks a bike prefab for
    /// about one vehicle in ten; Start clears it when it rains.
    /// </summary>
    public bool hasBikes;
    int spawnedBikes = 0;
    public int maxBikes = 5;

    /// <summary>
    /// Running sum of tileAngle: SpawnTile adds each new tile's angle and BikeExit subtracts the
    /// angle of the tile being left, so it holds the net turn from the active tile to the newest
    /// one. Example: a right (90) then a half left (-45) ahead gives 45.
    /// </summary>
    public int activeToLastTileAngle;

	
	/// <summary>
	/// Counts SpawnTile calls; while it is below 3 the pick is forced straight.
	/// </summary>
	public int spawnedTiles = 0;
	/// <summary>
	/// True only during Start, where it stops recycling and makes SpawnCars also fill the oncoming
	/// lanes.
	/// </summary>
	public bool firstTiles = true;

	/// <summary>
	/// This component's own flag, separate from the game manager's twoWay that Start reads for the
	/// lane count; it enables oncoming traffic and the lower extra-car cap.
	/// </summary>
	public bool twoWay;
    /// <summary>
    /// True when the previous two SpawnTile calls stored the same index; used to prevent a third
    /// repeat.
    /// </summary>
    public bool twoInARow = false;


    
	/// <summary>
	/// Start overwrites this: 2 or 3 on an open track and 1 or 2 on a tight track, with the smaller
	/// value when two-way.
	/// </summary>
	public int lanesEachWay = 2; //2 for 4 lane 3 for 6 lane, lol, the name sounds better.
	/// <summary>
	/// How many tiles Start lays ahead of the starting tile.
	/// </summary>
	public int totalActiveTiles = 3;

	/// <summary>
	/// CreateTiles uses index 0 for the straight stack, 1 or 2 for the left stack, 3 or 4 for the
	/// right stack and 5 for the bridge stack, so at least six entries are needed.
	/// </summary>
	public GameObject[] tilePrefabs;
    public GameObject[] carPrefabs;
    public GameObject[] bikePrefabs;
    
    /// <summary>
    /// Newest tile placed; the next tile attaches to its end. It must already hold the starting
    /// tile when Start runs.
    /// </summary>
    public GameObject currentTile;
    public GameObject activeTile;
	/// <summary>
	/// The tile the next SpawnTile recycles, unless it is still the active tile.
	/// </summary>
	public GameObject tileBeforeLast;
	public GameObject lastTile;

    public bool deliveryActivated;
    /// <summary>
    /// Placed once, in place of a random tile, when the ridden distance passes deliveryMileage;
    /// deliveryinitiated stops a repeat.
    /// </summary>
    public GameObject deliveryEndTile;
    public float deliveryMileage;
    public bool deliveryinitiated;

    /// <summary>
    /// Pools of inactive tiles; HighwayPathScript.PushTile pushes a tile back onto the stack that
    /// matches its name.
    /// </summary>
    private Stack<GameObject> highwayStraightTiles = new Stack<GameObject>();
    private Stack<GameObject> highwayBridgeTiles = new Stack<GameObject>();
    private Stack<GameObject> highwayRightTiles = new Stack<GameObject>();
    private Stack<GameObject> highwayLeftTiles = new Stack<GameObject>();

    /// <summary>
    /// One pool shared by cars and bikes and by both directions; every spawn pops from it.
    /// </summary>
    private Stack<GameObject> cars = new Stack<GameObject>();

    /// <summary>
    /// Number of tile sets Start creates, four tiles per set.
    /// </summary>
    public int startTiles;
    /// <summary>
    /// Each spawn places carDensity - 1 vehicles plus any extras.
    /// </summary>
    public int carDensity;
    public int startCars;

    public int carsLeftInStack;
    public int carsToSpawn;
    public int otherWaycarsToSpawn;


    /// <summary>
    /// Index chosen by the previous SpawnTile; the repeat rule can leave 3 or 5 here.
    /// </summary>
    int lastRandomIndex;
    /// <summary>
    /// Kept as a field, so a spawn index that the lane tables do not list reuses the previous
    /// vehicle's lane.
    /// </summary>
    float carControlScriptlane;

    static HighwayPathManager instance;

    /// <summary>
    /// Found in the scene on first access, then cached.
    /// </summary>
    public static HighwayPathManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<HighwayPathManager>();
            }
            return instance;
        }
    }
    public int totalTiles;
    /// <summary>
    /// These properties let tiles push themselves back into the pools.
    /// </summary>
    public Stack<GameObject> HighwayStraightTiles
    {
        get { return highwayStraightTiles; }
        set { highwayStraightTiles = value; }
    }
    public Stack<GameObject> HighwayBridgeTiles
    {
        get { return highwayBridgeTiles; }
        set { highwayBridgeTiles = value; }
    }
    public Stack<GameObject> HighwayRightTiles
    {
        get { return highwayRightTiles; }
        set { highwayRightTiles = value; }
    }
    public Stack<GameObject> HighwayLeftTiles
    {
        get { return highwayLeftTiles; }
        set { highwayLeftTiles = value; }
    }

    public Stack<GameObject> Cars
    {
        get { return cars; }
        set { cars = value; }

    }



    // Use this for initialization
	void Start () {

        // Lanes per direction: an open track gives 2 two-way or 3 one-way; a tight track gives 1
        // or 2.
        if (!gameManagerSingleton.Instance.tightTrack)
        {
            if (gameManagerSingleton.Instance.twoWay)
            {
                lanesEachWay = 2;
            }
            else
            {
                lanesEachWay = 3;
            }
        }
        else
        {
            if (gameManagerSingleton.Instance.twoWay)
            {
                lanesEachWay = 1;
            }
            else
            {
                lanesEachWay = 2;
            }
        }

        if (gameManagerSingleton.Instance.gameMode == "Mission" && gameManagerSingleton.Instance.missionType == "Delivery") {  
            deliveryActivated = true;
            deliveryMileage = gameManagerSingleton.Instance.deliveryMileage;
        }

        if (gameManagerSingleton.Instance.isRaining)
        {
            hasBikes = false;
        }


        // Must run before the SpawnTile loop, which reads distanceRiden from this script.
        motorycleinputscript = GameObject.Find("MotorcycleControlPrefab").GetComponent<MotorycleInputScript>();
        // Tile IDs start at 1.
        totalTiles = 1;


        // The pools are filled before any tile or vehicle is placed.
        CreateTiles(startTiles);
        CreateCars(startCars);

        // The starting tile becomes active, so its trigger does not advance the road again.
        activeTile = currentTile;
        // Oncoming cars for the starting tile; while firstTiles is true, the later tiles get
        // theirs through SpawnCars.
        if (twoWay)
        {
            SpawnOtherWayCars(currentTile, 0);
        }




        for (int TileNumber = 0; TileNumber < totalActiveTiles; TileNumber++) {
            SpawnTile();
        }
        // From here on, SpawnTile recycles old tiles, and oncoming cars come only from
        // RespawnOtherWayCar.
        firstTiles = false;
    }

    private void Update()
    {
        carsLeftInStack = cars.Count;
    }

    public void CreateTiles(int amount)
    {
        // Each pass makes four inactive tiles with consecutive IDs; the first pass from totalTiles
        // 1 gives IDs 1 to 4.
        for (int i = 0; i < amount; i++)
        {
            highwayStraightTiles.Push(Instantiate(tilePrefabs[0]));
            highwayStraightTiles.Peek().SetActive(false);
            highwayStraightTiles.Peek().GetComponent<HighwayPathScript>().tileID = totalTiles;
            totalTiles += 1;

            // The integer Random.Range excludes its upper bound, so left is prefab 1 or 2 and
            // right is prefab 3 or 4.
            int randomLeftTurnTile = Random.Range(1, 3);
            int randomRightTurnTile = Random.Range(3, 5);

            highwayLeftTiles.Push(Instantiate(tilePrefabs[randomLeftTurnTile]));
            highwayLeftTiles.Peek().SetActive(false);
            highwayLeftTiles.Peek().GetComponent<HighwayPathScript>().tileID = totalTiles;
            totalTiles += 1;
 
            highwayRightTiles.Push(Instantiate(tilePrefabs[randomRightTurnTile]));
            highwayRightTiles.Peek().SetActive(false);
            highwayRightTiles.Peek().GetComponent<HighwayPathScript>().tileID = totalTiles;
            totalTiles += 1;

            highwayBridgeTiles.Push(Instantiate(tilePrefabs[5]));
            highwayBridgeTiles.Peek().SetActive(false);
            highwayBridgeTiles.Peek().GetComponent<HighwayPathScript>().tileID = totalTiles;
            totalTiles += 1;
        }
    }

    public void CreateCars(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            if (hasBikes && Random.value > 0.9f && spawnedBikes < maxBikes)
            {
                int randomBike = Random.Range(0, bikePrefabs.Length);
                cars.Push(Instantiate(bikePrefabs[randomBike]));
                spawnedBikes++;

            }
            else {
                int randomCar = Random.Range(0, carPrefabs.Length);
                cars.Push(Instantiate(carPrefabs[randomCar]));
            }
            // The name uses i from this call only, so names repeat across calls.
            cars.Peek().name = "car" + i;
            cars.Peek().SetActive(false);
        }
 
    }


    public void SpawnTile()
    {
        spawnedTiles++;
        // The tile behind the last one goes back to its pool, but never while it is still active
        // and never during Start.
        if (tileBeforeLast != null && tileBeforeLast != activeTile && !firstTiles)
        {
            tileBeforeLast.SendMessage("PushTile", SendMessageOptions.DontRequireReceiver);
        }

        // The end point of currentTile's road, where the new tile's position and rotation are
        // copied from.
        Transform startTile = currentTile.transform.GetChild(0).transform.GetChild(0).transform.GetChild(0);

        // If any pool is empty, two more sets (eight tiles) are added so the Pop below cannot
        // fail.
        if (highwayStraightTiles.Count == 0 || highwayRightTiles.Count == 0 || highwayLeftTiles.Count == 0 || highwayBridgeTiles.Count == 0)
        {
            CreateTiles(2);
            Debug.Log("Something went wrong, we just made a few more tiles");
        }

        // Range(0,7) gives 0 to 6. Folding 1 into 0, 3 into 2 and 5 into 4 gives straight, left
        // and right 2 of 7 each and bridge 1 of 7. After a bridge, the result is always straight.
        int randomTile = Random.Range(0, 7);
        if (randomTile == 1)
        {
            randomTile = 0;
        }
        if (lastRandomIndex == 6)
        {
            randomTile = 0;
        }
        if (randomTile == 3)
        {
            randomTile = 2;
        }
        if (randomTile == 5)
        {
            randomTile = 4;
        }
        if (spawnedTiles < 3)
        {
            randomTile = 0;
        }
        else if (twoInARow && randomTile == lastRandomIndex)
        {
            // A third matching pick is replaced. A left draws 2 to 5: below 4 gives straight,
            // otherwise right (4 or 5). A right draws 0 to 3: below 2 gives straight, otherwise
            // left (2 or 3).
            if (randomTile == 2 || randomTile == 3)
            {
                int replacementTile = Random.Range(2, 6);
                if (replacementTile < 4)
                {
                    randomTile = 0;
                }
                else {
                    randomTile = replacementTile;
                }
            }
            else if (randomTile == 4 || randomTile == 5)
            {
                int replacementTile = Random.Range(0, 4);
                if (replacementTile < 2)
                {
                    randomTile = 0;
                }
                else
                {
                    randomTile = replacementTile;
                }
            }
            else if (randomTile == 0)
            {
                // A third straight becomes left (2, 3) or right (4, 5).
                int replacementTile = Random.Range(2, 6);
                randomTile = replacementTile;
            }
        }

        // The delivery tile takes priority over the random pick; the random index is still stored
        // below.
        if (deliveryActivated && !deliveryinitiated && motorycleinputscript.distanceRiden > deliveryMileage)
        {
            deliveryinitiated = true;
            deliveryEndTile.transform.position = startTile.position;
            deliveryEndTile.transform.rotation = startTile.rotation;
            deliveryEndTile.SetActive(true);

            currentTile = deliveryEndTile;
            SpawnCars(currentTile,0);

        }
        else if (randomTile == 0 || randomTile == 1)
        {
            // Each branch pops from its pool, snaps the tile to startTile and makes it currentTile
            // before spawning traffic on it.
            GameObject randomedTile = highwayStraightTiles.Pop();
            randomedTile.transform.position = startTile.position;
            randomedTile.transform.rotation = startTile.rotation;
            randomedTile.SetActive(true);


            currentTile = randomedTile;
            SpawnCars(currentTile,0);
        }
        else if (randomTile == 2 || randomTile == 3)
        {
            GameObject randomedTile = highwayLeftTiles.Pop();
            randomedTile.transform.position = startTile.position;
            randomedTile.transform.rotation = startTile.rotation;
            randomedTile.SetActive(true);


            currentTile = randomedTile;
            // Turn tiles ask for 3 extra vehicles, which SpawnCars may drop.
            SpawnCars(currentTile,3);

        }
        else if (randomTile == 4 || randomTile == 5)
        {
            GameObject randomedTile = highwayRightTiles.Pop();
            randomedTile.transform.position = startTile.position;
            randomedTile.transform.rotation = startTile.rotation;
            randomedTile.SetActive(true);

            currentTile = randomedTile;
            SpawnCars(currentTile,3);
        }
        else if (randomTile == 6)
        {
            GameObject randomedTile = highwayBridgeTiles.Pop();
            randomedTile.transform.position = startTile.position;
            randomedTile.transform.rotation = startTile.rotation;
            randomedTile.SetActive(true);


            currentTile = randomedTile;
            SpawnCars(currentTile,0);
        }

        // The raw indexes are compared, so a right stored as 5 followed by a 4 does not count as a
        // repeat.
        if (lastRandomIndex == randomTile)
        {
            twoInARow = true;
        }
        else {
            twoInARow = false;
        }

        lastRandomIndex = randomTile;
        activeToLastTileAngle += currentTile.GetComponent<HighwayPathScript>().SendTileAngle();
	}

    /// <summary>
    /// Places same-direction vehicles on the spawn points under the tile's child 1, one per point
    /// index, assigning each a lane.
    /// </summary>
    public void SpawnCars(GameObject carSpawnPosition,int extraCars)
    {
        Transform carSpawnPoints = carSpawnPosition.transform.GetChild(1).transform;

        // Extras are dropped when the total would pass 9 two-way or 12 one-way, and always on a
        // tight track. Example: carDensity 7 plus 3 extra gives 10, so two-way spawns 6 vehicles
        // and one-way spawns 9.
        if ((twoWay && carDensity+extraCars > 9) || (!twoWay && carDensity + extraCars> 12) || gameManagerSingleton.Instance.tightTrack) {
            extraCars = 0;
        }


        carsToSpawn = carDensity + extraCars-1;
        // Capping at the pool size keeps Pop from running on an empty stack.
        if (cars.Count<carsToSpawn ) {
            carsToSpawn = cars.Count;
        }

        for (int j = 0; j < carsToSpawn; j++)
        {
            if (lanesEachWay == 3)
            {

                // With three lanes, index j mod 3 maps to lanes -1, 0 and 1.
                if (j == 0 || j == 3 || j == 6 || j == 9)
                {
                    carControlScriptlane = -1;

                } else if (j == 1 || j == 4 || j == 7 || j == 10)
                {
                    carControlScriptlane = 0;

                } else if (j == 2 || j == 5 || j == 8 || j == 11)
                {
                    carControlScriptlane = 1;

                }
            }
            else if (lanesEachWay == 2)
            {
                // With two lanes, indexes 0, 1, 4, 6 and 7 take lane 0, and 2, 3, 5 and 8 take
                // lane 1.
                if (j == 1 || j == 4 || j == 7 || j == 0 || j == 6)
                {
                    carControlScriptlane = 0;

                }
                else if (j == 2 || j == 5 || j == 8 || j==3)
                {
                    carControlScriptlane = 1;

                }
            }
            else if (lanesEachWay == 1)
            {
                carControlScriptlane = 0;
            }


            GameObject car = cars.Pop();
            Transform CarTransform = car.transform;


            // The spawn-point parent needs at least carsToSpawn children.
            Transform transformToSpawn = carSpawnPoints.GetChild(j);
            car.SetActive(true);
            CarTransform.position = transformToSpawn.position;
            CarTransform.rotation = transformToSpawn.rotation;


            carControlScript carControlScript = car.GetComponent<carControlScript>();
            carControlScript.lane = carControlScriptlane;
            carControlScript.newlane = carControlScriptlane;
            carControlScript.currentChanginglane = carControlScriptlane;
            carControlScript.rightWay = true;
        }
        // Runs only during Start; it uses currentTile, which SpawnTile has just set to this tile.
        if (twoWay && firstTiles)
        {
            SpawnOtherWayCars(currentTile, 0);
        }
    }
    /// <summary>
    /// Mirror of SpawnCars for the oncoming side under child 2. Extras are dropped only above 9,
    /// even on a tight track, and three lanes have no table here, so the lane carries over.
    /// </summary>
    public void SpawnOtherWayCars(GameObject carSpawnPosition, int extraCars)
    {
        Transform carSpawnPoints = carSpawnPosition.transform.GetChild(2).transform;
        carsLeftInStack = cars.Count;

        if ( carDensity + extraCars > 9 )
        {
            extraCars = 0;
        }
        otherWaycarsToSpawn = carDensity + extraCars - 1;
        if (cars.Count < otherWaycarsToSpawn)
        {
            otherWaycarsToSpawn = cars.Count;
        }
        for (int j = 0; j < otherWaycarsToSpawn; j++)
        {
            if (lanesEachWay == 2)
            {
                if (j == 1 || j == 4 || j == 7 || j == 0|| j == 6)
                {
                    carControlScriptlane = 0;

                }
                else if (j == 2 || j == 5 || j == 8 || j == 3)
                {
                    carControlScriptlane = 1;
                }
            }
            else if (lanesEachWay == 1)
            {
                carControlScriptlane = 0;
            }

            GameObject car = cars.Pop();
            Transform CarTransform = car.transform;


            Transform transformToSpawn = carSpawnPoints.GetChild(j);
            car.SetActive(true);
            CarTransform.position = transformToSpawn.position;
            CarTransform.rotation = transformToSpawn.rotation;


            carControlScript carControlScript = car.GetComponent<carControlScript>();
            carControlScript.lane = carControlScriptlane;
            carControlScript.newlane = carControlScriptlane;
            carControlScript.currentChanginglane = carControlScriptlane;
            carControlScript.rightWay = false;

        }
    }
    /// <summary>
    /// Adds one oncoming vehicle after a 2-second delay.
    /// </summary>
    public void RespawnOtherWayCar() {

        StartCoroutine(WaitForCarRespawn());

    }

    public int respawnOtherWayEnumerator = 0;

    IEnumerator WaitForCarRespawn()
    {
        yield return new WaitForSeconds(2);
        NowLetsActuallyRespawnTheOtherWayCars();
    }

    void NowLetsActuallyRespawnTheOtherWayCars()
    {
        carsLeftInStack = cars.Count;
        // With an empty pool it schedules another 2-second wait, retrying until a vehicle is
        // available.
        if (carsLeftInStack == 0)
        {
            StartCoroutine(WaitForCarRespawn());
        }
        else
        {

            // Uses the newest tile's oncoming spawn points, cycling index 0 to 8, so that parent
            // needs nine children.
            Transform carSpawnPoints = currentTile.transform.GetChild(2).transform;

            int respawnOtherWay = respawnOtherWayEnumerator;

            // Same two-lane table as SpawnOtherWayCars; with one lane, every index gets lane 0.
            if (lanesEachWay == 1 || respawnOtherWay == 7 || respawnOtherWay == 0 || respawnOtherWay == 1 || respawnOtherWay == 4 || respawnOtherWay == 6)
            {
                carControlScriptlane = 0;

            }
            else if (respawnOtherWay == 2 || respawnOtherWay == 3 || respawnOtherWay == 5 || respawnOtherWay == 8)
            {
                carControlScriptlane = 1;

            }

            GameObject car = cars.Pop();
            Transform CarTransform = car.transform;


            Transform transformToSpawn = carSpawnPoints.GetChild(respawnOtherWay);
            car.SetActive(true);
            CarTransform.position = transformToSpawn.position;
            CarTransform.rotation = transformToSpawn.rotation;


            carControlScript carControlScript = car.GetComponent<carControlScript>();
            carControlScript.lane = carControlScriptlane;
            carControlScript.newlane = carControlScriptlane;
            carControlScript.currentChanginglane = carControlScriptlane;
            carControlScript.rightWay = false;

            respawnOtherWayEnumerator += 1;
            if (respawnOtherWayEnumerator >= 9)
            {
                respawnOtherWayEnumerator = 0;
            }
        }
    }

    MotorycleInputScript motorycleinputscript;
	
	/// <summary>
	/// Called when the rider enters a tile. It shifts active to last and last to before-last, so
	/// the next SpawnTile recycles the tile two behind.
	/// </summary>
	public void GetActiveTile(GameObject activeT)
	{

		if (lastTile != null) 
		{
			tileBeforeLast = lastTile;
		}



		lastTile = activeTile;
		// SendMessage without options requires a receiver, so lastTile must carry
		// HighwayPathScript.
		lastTile.SendMessage("BikeExit");
 
		activeTile = activeT;
		// One new tile per tile entered keeps the number of tiles ahead constant.
		SpawnTile ();


	}

	/// <summary>
	/// Shifts the references without sending BikeExit and without spawning a tile.
	/// </summary>
	public void GetPreviousTile(GameObject tileToGet)
	{
		tileBeforeLast = lastTile;
		lastTile = tileToGet;
	}

}
