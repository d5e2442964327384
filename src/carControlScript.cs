/*
 * Drives one traffic car or motorcycle along the road. It moves forward at its own randomized
 * speed with a lateral sway, follows circular paths through turn tiles, brakes behind slower
 * vehicles it detects with trigger colliders, and changes lanes using a separate lane-checker
 * object. Trigger callbacks set shared flags and values (turning, carsInFront, laneChange,
 * corrector, brakeTargetSpeed), and Update reads them each frame to translate or rotate the
 * transform. A repeating CheckDistanceFromPlayer call, started in OnEnable, swaps mesh LODs,
 * toggles rendering and engine audio, and starts lane changes based on distance to the player's
 * motorcycle. ClearCars resets the driving state and then either pushes the car back onto the
 * highway pool or, outside game levels, returns it to its starting pose.
 */
using UnityEngine;
using System.Collections;

public class carControlScript : MonoBehaviour {

	private int difficultyLevel;
	/// <summary>
	/// Set while ReallyClearCars is pending, so repeated ClearCars calls start only one reset.
	/// </summary>
	private bool clearingCars;
	public bool canChangeLane = true;
	// motorcyle LOD transition distance SQUARED
	public bool isBike;
	public float bikePopDistance = 800f;
	public bool isTooClose;
	public float accelerationPower = 0.05f;
	public float maxCarSway = 1.0f;
	/// <summary>
	/// Number of "car" trigger colliders overlapping this car; OnTriggerExit calls NoCarInFront
	/// when it drops back to 0.
	/// </summary>
	public int carsInFront;
	bool inControl = true;
	int turnID;
	/// <summary>
	/// Total time spent in turns. Update subtracts it from Time.time so the sway clock freezes
	/// during a turn.
	/// </summary>
	float pausedTime;
	float startPausedTime;
	public bool gameLevel;
	public bool rightWay;
	public bool twoWay;

	// Car body animation
	private Transform carVisualTransform;
	private Transform carBodyTransform;
	private Vector3 carBodyOriginalLocalPos;
	private float carBob;
	public float carBodyPingPong;
	private float previousCarBodyPingPong;
	private float newPosX;
	public float carVisualRotation;
	private float carDive;
	private float carLean;
	private float actualBob;
	private float carVisualRot;
	private Quaternion carQuaternion;
	private Quaternion carVisualQuaternion;

	private Transform driversEyesTransform;
	private Quaternion driversEyesInitial;
	bool willBlink = true;

	// Player car state
	public bool braking;
	public bool coasting;
	public bool accelerating;
	public bool honked;
	bool bodyMovementActivated = true;

	private MeshFilter carMesh;
	private MeshFilter riderMesh;
	// Car variables
	private float carLength;
	public float carWidth;
	Vector3 localOffset;
	public string carInFrontName;
	/// <summary>
	/// Square of the average of this car's length and the length of the car in front, e.g. lengths
	/// 4 and 6 give ((4+6)/2)^2 = 25.
	/// </summary>
	public float popDistance;
	public float carDistanceFromFront;
	/// <summary>
	/// Random extra gap between 9 and 16, set in Awake as (3 + Random.value)^2.
	/// </summary>
	public float minDistanceFromFront;
	public float carBaseSpeed;
	public float carSpeedRange ;
	private float carRandomSpeed;
	public float carCurrentSpeed;
	public float carInitialSpeed;
	public float carInFrontSpeed;
	public float brakeTargetSpeed;
	private float carInFrontLength;
	private float carSway;
	bool leanLeft;
	private float swayDuration;
	GameObject carInFront;
	Vector3 carInFrontTransformPosition;
	public GameObject carManagerScript;
	public Renderer rend;
	public float baseCarPitch;

	public bool turnStraightening;
	public bool turningRight;
	public bool turningLeft;
	public bool turning;
	public bool laneChange;
	public bool laneOccupied;
	/// <summary>
	/// Frame counter that alternates between 0 and 1, so Update repositions the lane checker only
	/// every other frame during a lane change.
	/// </summary>
	public int laneCheckEnum;
	float distanceToLane;
	/// <summary>
	/// Fractional lane position while a change is in progress; it moves from lane toward newlane
	/// and equals lane when no change is running.
	/// </summary>
	public float currentChanginglane;
	/// <summary>
	/// Lane index: -1, 0 or 1 on three-lane roads, and 0 or 1 on two-lane or two-way roads, as
	/// chosen in ChangeLane.
	/// </summary>
	public float lane;
	public float newlane;
	float newCurrentChanginglane;

	Transform turnExit;
	Transform turnExitRotation;

	Transform carTransform;
	Vector3 carTransformPosition;
	string carName;
	Transform motorcycleTransform;
	
	public Vector3 turnCenter;
	public float distanceFromTurnCenter;
	
	public int roadcolliders;
	public int roadTileID;
	public float timeSpawned;
	private AudioSource audioS;
	public float motoSpeed;
	public float carDistanceFromPlayer;
	float distanceSquared;

	public Mesh[] body;
	public Mesh[] rider;

	public int selectedBodyLOD;

	public Mesh[] wheels;
	public bool variableWheels;
	public int selectedWheels;
	public bool propWheels;
	public Renderer rearLights;
	Renderer leftBlinker;
	Renderer rightBlinker;

	float blink;
	float blinkTime;
	AudioSource horn;
	bool motorcycleHonked;

	GameObject propWheelsGameObject;
	GameObject activeWheelsGameObject;
	Transform activeWheelsTransform;
	GameObject shadowGameObject;
	GameObject randomizerGameObject;
	GameObject mirrorFlipContainer;

	/// <summary>
	/// Per-frame lateral nudge toward a "straightener" marker, set in OnTriggerStay and cleared on
	/// exit. Lane changes only start while it is exactly 0.
	/// </summary>
	float corrector;

	Vector3 initialCarPositionForDemoLevels;
	Quaternion initialCarRotationForDemoLevels;
	float initialLaneForDemoLevels;

	carControlScript otherCarControlScript;

	MotorycleInputScript motoInputScript;

	GameObject laneChecker;
	GameObject laneCheckerContainer;
	Transform laneCheckerTransform;

	/// <summary>
	/// Caches the child transforms and renderers by fixed hierarchy index, so the prefab's child
	/// order must stay as read here. Visual child 0 holds body, prop wheels (1), active wheels (2),
	/// shadow (3) and mirror container (4); the body mesh's children are the blinkers (0, 1), rear
	/// lights (2), randomizer (3) and, on bikes, the rider (4).
	/// </summary>
	void Awake(){

		// Every car shares one container for its lane checker; the first car to wake creates it,
		// and later cars find it by name.
		laneCheckerContainer = GameObject.Find("LaneCheckerContainer");
		if(laneCheckerContainer == null){
			laneCheckerContainer = Instantiate(gameManagerSingleton.Instance.laneCheckerContainer);
			laneCheckerContainer.name = "LaneCheckerContainer";
		}

		currentChanginglane = lane;
		initialLaneForDemoLevels = lane; 

		carTransform = transform;
		carTransformPosition = carTransform.position;
		carVisualTransform = carTransform.GetChild(0);
		carBodyTransform = carVisualTransform.GetChild(0);
		carBodyOriginalLocalPos = carBodyTransform.localPosition;
		carQuaternion = carBodyTransform.localRotation;
		carVisualQuaternion = carVisualTransform.localRotation;
		driversEyesTransform = carTransform.GetChild(1);
		driversEyesInitial = driversEyesTransform.localRotation;

		initialCarPositionForDemoLevels = carTransformPosition;
		initialCarRotationForDemoLevels = carTransform.rotation;
		carMesh = carBodyTransform.GetChild(0).transform.gameObject.GetComponent<MeshFilter>();
		if(isBike){
			riderMesh = carBodyTransform.GetChild(0).transform.GetChild(4).transform.gameObject.GetComponent<MeshFilter>(); 
		}
		// Size is read from mesh bounds: y is taken as the length and x as the width.
		carLength = carMesh.mesh.bounds.size.y;
		carWidth = carMesh.mesh.bounds.size.x;

		laneChecker = Instantiate(gameManagerSingleton.Instance.laneChecker); 
		laneChecker.name = gameObject.name + " LaneChecker";
		laneCheckerTransform = laneChecker.transform;
		laneCheckerTransform.parent = laneCheckerContainer.transform;
		// The checker box is as wide as the car and 1.5 times its length, so it covers the target
		// lane a little ahead and behind.
		laneCheckerTransform.localScale = new Vector3(carWidth, 0.5f, carLength*1.5f);
		laneChecker.GetComponent<LaneCheckerScript>().carParent = gameObject;
		// Stays inactive until CheckLane places it for a lane change; LaneChanged and
		// ReallyClearCars hide it again.
		laneChecker.SetActive(false);

		rend = carBodyTransform.GetChild(0).transform.GetComponent<Renderer>();

		propWheelsGameObject = carTransform.GetChild(0).GetChild(1).transform.gameObject;
		activeWheelsGameObject = carTransform.GetChild(0).GetChild(2).transform.gameObject;
		if(isBike){
			activeWheelsTransform = activeWheelsGameObject.transform;
		}

		leftBlinker = carBodyTransform.GetChild(0).transform.GetChild(0).gameObject.GetComponent<Renderer>();
		rightBlinker = carBodyTransform.GetChild(0).transform.GetChild(1).gameObject.GetComponent<Renderer>();
		rearLights = carBodyTransform.GetChild(0).transform.GetChild(2).gameObject.GetComponent<Renderer>();
		randomizerGameObject = carBodyTransform.GetChild(0).transform.GetChild(3).gameObject;
		shadowGameObject = carTransform.GetChild(0).GetChild(3).gameObject;
		horn = carTransform.GetChild(2).gameObject.GetComponent<AudioSource>();
		mirrorFlipContainer =  carTransform.GetChild(0).GetChild(4).gameObject;

		selectedWheels = Random.Range(0,wheels.Length);

		audioS = GetComponent<AudioSource>();
		rearLights.enabled = false;
		minDistanceFromFront = Mathf.Pow(3f + Random.value, 2);
	}
	
	/// <summary>
	/// Runs each time a pooled car is reactivated, clearing the per-trip counters before any
	/// trigger fires.
	/// </summary>
	void OnEnable(){

		if(!gameManagerSingleton.Instance.gameLevel){
			audioS.volume = gameManagerSingleton.Instance.gameAudioVolume/2f;
		}

		roadcolliders = 0;
		roadTileID = 0;
		isTooClose = false;
		carsInFront = 0;
		// The random 0.4 to 0.6 second period keeps cars from running their distance checks on the
		// same frame.
		InvokeRepeating("CheckDistanceFromPlayer",0f,0.4f + Random.value * 0.2f);
		timeSpawned = Time.time;

		if(gameManagerSingleton.Instance.twoWay){
			StartCoroutine(ChangeMirrorFlipTag());
		}


	}

	/// <summary>
	/// Waits 0.1 s before tagging, so the tag matches whatever rightWay is set to shortly after
	/// enabling.
	/// </summary>
	IEnumerator ChangeMirrorFlipTag(){
		yield return new WaitForSeconds(0.1f);
		if(!rightWay){
			mirrorFlipContainer.tag = "CarMirrorFlipContainerWrongWay";
				
		}else{
			mirrorFlipContainer.tag = "CarMirrorFlipContainer";
		}
	}

	
	//Fuctions to occur as soon as the object is disabled:
	
	void OnDisable(){
		//turning off invoke 
		CancelInvoke();
		// Stopping coroutines here keeps the 5-second road checks from recycling a car that is
		// already disabled.
		StopAllCoroutines();

		isTooClose = false;

	}

	void SetColor(){
		int materialIndex = Random.Range(0,gameManagerSingleton.Instance.carMaterials.Length);
		rend.material = gameManagerSingleton.Instance.carMaterials[materialIndex];
	}

	void SetColorOld(){
		foreach(Material mat in rend.materials){
			if(mat.name == "car body (Instance)"){
				mat.color = new Color(Random.value,Random.value,Random.value,1);
			}
		}
	}

	/// <summary>
	/// Rolls the car's personality once: colour, cruise speed, sway amplitude and period, bob
	/// strength and blink phase. ReallyClearCars re-rolls only the colour and speed.
	/// </summary>
	void Start(){
		GameObject motorcycle = gameManagerSingleton.Instance.playerMotorcycle;

		motorcycleTransform = motorcycle.transform;
		motoInputScript = motorcycle.GetComponent<MotorycleInputScript>();
		difficultyLevel = gameManagerSingleton.Instance.difficultyLevel;

		carName = carTransform.gameObject.name;
		SetColor();
		// E.g. carBaseSpeed 20 and carSpeedRange 10 give a cruise speed between 20 and 30.
		carInitialSpeed = carBaseSpeed + carSpeedRange * Random.value;
		carCurrentSpeed = carInitialSpeed;

		// Sway fills the space left in a 4-unit lane: a car 2 wide gets maxCarSway 1. A car then
		// uses 60 to 100 percent of that, and a bike uses 40 to 100 percent.
		maxCarSway = (4-carWidth)/2f;
		if(!isBike){
			carSway = maxCarSway*(0.6f + Random.value * 0.4f);
		}else{
			 carSway = maxCarSway*(0.4f + Random.value * 0.6f);
		}

		swayDuration = 2 + Random.value * 2;
		carBob = 0.3f + Random.value*0.7f;
		blinkTime = Random.value * 0.4f;

		if(gameManagerSingleton.Instance.gameLevel){
			gameLevel = true;
		  

			if(HighwayPathManager.Instance.lanesEachWay == 1){
				canChangeLane = false;
			}else{
				canChangeLane = true;
			}

			// Squared distance from the tile count, e.g. 4 active tiles give (4*300+300)^2 =
			// 2,250,000.
			bikePopDistance = Mathf.Pow(HighwayPathManager.Instance.totalActiveTiles * 300 + 300,2);

			twoWay = gameManagerSingleton.Instance.twoWay;

			audioS.volume = gameManagerSingleton.Instance.gameAudioVolume;
		}else{

			audioS.volume = gameManagerSingleton.Instance.gameAudioVolume/2f;
			gameLevel = false;
			if(Application.loadedLevelName == "ShowRoom" || Application.loadedLevelName == "Garage" || Application.loadedLevelName == "PhotoStudio"){
				canChangeLane = false;	
			}
		}

	}

	public bool isStraightTile = true;
	/// <summary>
	/// Road pieces count the tiles under the car, turn markers start circular motion, and "car"
	/// triggers start following the vehicle ahead.
	/// </summary>
	void OnTriggerEnter(Collider other){

		string tag = other.gameObject.tag;
		if(tag == "RoadPiece"){
			roadcolliders ++;
			roadTileID = other.GetInstanceID();
			if(gameManagerSingleton.Instance.gameLevel){
				if(other.gameObject.transform.GetComponent<HighwayPathScript>().tileAngle == 0){ 
					isStraightTile = true;
				}else{
					isStraightTile = false;
				}

				// Five seconds later the car is recycled if it no longer has a tile ID, or if it
				// entered a curved tile while going the right way but never started turning.
				StartCoroutine(DelayedIDCheck(isStraightTile));
			}else{
				isStraightTile = true;
			}
		}else if(tag == "TurnRight"){
			turnID = other.gameObject.transform.root.GetComponent<HighwayPathScript>().tileID;
			// The start time is recorded only when entering a turn from straight driving, so a
			// chain of turn triggers counts as one pause of the sway clock.
			if(!turning){
				startPausedTime = Time.time;
			}
			turningRight = true;
			turningLeft = false;
			turning = true;
			turnCenter = other.gameObject.transform.parent.transform.position;
			distanceFromTurnCenter = Vector3.Distance(carTransformPosition,turnCenter);
			// The driver's eyes yaw less on wide turns (radius over 300) and more on tight ones.
			if(distanceFromTurnCenter > 300){
				driversEyesTransform.localRotation = Quaternion.Euler(0,1.5f,0);
			}else{
				driversEyesTransform.localRotation = Quaternion.Euler(0,3f,0);
			}
		}else if (tag == "TurnLeft"){
			turnID = other.gameObject.transform.root.GetComponent<HighwayPathScript>().tileID;
			if(!turning){
				startPausedTime = Time.time;
			}
			turningRight = false;
			turningLeft = true;
			turning = true;
			turnCenter = other.gameObject.transform.parent.transform.position;
			distanceFromTurnCenter = Vector3.Distance(carTransformPosition,turnCenter);
			if(distanceFromTurnCenter > 300){
				// 358.5 and 357 degrees equal -1.5 and -3, the mirror of the right-turn angles.
				driversEyesTransform.localRotation = Quaternion.Euler(0,358.5f,0);
			}else{
				driversEyesTransform.localRotation = Quaternion.Euler(0,357f,0);
			}
		}else if (tag == "TurnOut"){ 

			if(turningLeft || turningRight){
				// Only the exit of the same tile the turn started on ends it; exits of other tiles
				// are ignored.
				if(turnID == other.gameObject.transform.root.GetComponent<HighwayPathScript>().tileID){
					driversEyesTransform.localRotation = driversEyesInitial;
					StartCoroutine(CheckIfStillTurning());
					turningRight = false;
					turningLeft = false;
					turnStraightening = true;
				}
			}

		}else if(tag == "car"){
			carsInFront++;
			carInFront = other.gameObject;
			carInFrontName = carInFront.name;
			carInFrontTransformPosition = carInFront.transform.position;
			carDistanceFromFront = carInFrontTransformPosition.SqrDistanceXZ(carTransformPosition);
			otherCarControlScript = carInFront.GetComponent<carControlScript>();
			carInFrontSpeed = otherCarControlScript.carCurrentSpeed;
			carInFrontLength = otherCarControlScript.carLength;
			// Example: lengths 4 and 6 with minDistanceFromFront 9 give popDistance 25 and a
			// braking range of (25+9)^2 = 1156 on the SqrDistanceXZ value.
			popDistance = Mathf.Pow((carLength + carInFrontLength) / 2f,2);
			if(otherCarControlScript.rightWay == rightWay){
				distanceSquared = popDistance + minDistanceFromFront;
				distanceSquared *= distanceSquared;
				// The car brakes only when all three conditions hold: the car ahead is inside the
				// range, slower than this car, and slower than this car's cruise speed.
				if(carDistanceFromFront < distanceSquared && carInFrontSpeed < carCurrentSpeed && carInFrontSpeed < carInitialSpeed){
					brakeTargetSpeed = carInFrontSpeed - 1f;
					Brake();
				}
			}

			// On a bike, with difficulty above 0 and no lane change running, there is a 50% chance
			// of flagging a honk, which CheckDistanceFromPlayer can turn into a lane change.
			if(isBike && difficultyLevel > 0 && ! laneChange && Random.value > 0.5f){
				if(!motorcycleHonked){
					motorcycleHonked = true;
				}
			}
		}
	}

	/// <summary>
	/// The 50 ms delay lets a following turn trigger on the next tile set turningLeft or
	/// turningRight again, so back-to-back curves keep turning true.
	/// </summary>
	IEnumerator CheckIfStillTurning(){
		yield return new WaitForSeconds(0.05f);
		if(!turningLeft && !turningRight){
			turning = false;
			// The turn's duration is added to pausedTime, so the sway phase in Update resumes where
			// it stopped instead of jumping.
			pausedTime += Time.time - startPausedTime;
		}
	}

	void OnTriggerStay(Collider other){ 

		string tag = other.gameObject.tag;
		if(tag == "straightener" && ! laneChange){
			
			Vector3 tagPositionInCarLocalSpace = carTransform.InverseTransformPoint(other.transform.position);
			
			// Moves corrector from 0 toward the marker's lateral offset plus the last sway value,
			// by at most carCurrentSpeed/30 per second. This gives a small sideways step that
			// Update adds to the sway translation.
			corrector = Mathf.MoveTowards(0,tagPositionInCarLocalSpace.x + previousCarBodyPingPong, (carCurrentSpeed/30f) * Time.deltaTime );
		}else if(tag == "car" && otherCarControlScript.rightWay == rightWay){ 
			carDistanceFromFront = other.transform.position.SqrDistanceXZ(carTransformPosition);
			// When a different car becomes the one ahead, its script, length and popDistance are
			// cached again.
			if(carInFrontName != other.gameObject.name){
				carInFront = other.gameObject;
				otherCarControlScript = carInFront.GetComponent<carControlScript>();
				carInFrontLength = otherCarControlScript.carLength;
				popDistance = Mathf.Pow((carLength + carInFrontLength) / 2f,2);
				
				carInFrontName = carInFront.name;
				carInFrontTransformPosition = carInFront.transform.position;
			}

			carInFrontSpeed = otherCarControlScript.carCurrentSpeed;
			distanceSquared = popDistance + minDistanceFromFront;
			distanceSquared *= distanceSquared;
			if(carDistanceFromFront < distanceSquared && carInFrontSpeed < carCurrentSpeed && carInFrontSpeed < carInitialSpeed){
				brakeTargetSpeed = carInFrontSpeed - 1f;
			}
			// The comparison against carName keeps a car from braking for itself.
			if((brakeTargetSpeed <= carCurrentSpeed || carInFrontSpeed <= carCurrentSpeed) && carInFrontName != carName) {
				Brake();
			}else{
				// Coasting makes Update skip Accelerate, so the car holds its speed behind a car
				// that is not slower.
				Coast();	
			}
		}else if (tag == "RoadSpawner" ){
			// The player's speed is read from the motorcycle's input script; this car reacts only
			// if it is faster than the player.
			motoSpeed = motoInputScript.speed;
			if (motoSpeed < carCurrentSpeed){
				// honked limits the horn to once per entry; OnTriggerExit clears it.
				if(!honked){
					horn.pitch = 0.5f + 0.8f * Random.value;
					horn.volume = gameManagerSingleton.Instance.gameAudioVolume;
					horn.Play();
					honked = true;

				}

				// Non-bikes match the player's speed minus 1 only on difficulty 0 above speed 5 or
				// difficulty 1 above speed 10. Bikes always match it, with a floor of 2.
				if((difficultyLevel == 0 && motoSpeed > 5)
				   || (difficultyLevel == 1 && motoSpeed > 10)
				   || isBike){
					carCurrentSpeed = motoSpeed - 1; 

					if(isBike){
						if(carCurrentSpeed < 2){ // could be 1 though, but then it would ride along with you for a noticeable time..
							carCurrentSpeed = 2;
						}
						if(!motorcycleHonked){
							motorcycleHonked = true;
						}						
					}
				}
			}
		}else if(tag == "TurnOut"){ 
			if(turnStraightening){
				// Eases the heading toward the exit marker's rotation while straightening;
				// OnTriggerExit then snaps it exactly.
				carTransform.rotation = Quaternion.Slerp(carTransform.rotation, other.gameObject.transform.rotation,Time.deltaTime * 3.6f );
			}
			
		}else if(tag == "BikeHorn"){ 
			if(!motorcycleHonked){
				motorcycleHonked = true;
			}
		}
	}

	
	/// <summary>
	/// The straightness flag is passed in because isStraightTile may change by the time the five
	/// seconds are up.
	/// </summary>
	IEnumerator DelayedIDCheck(bool isTileStraight){
		yield return new WaitForSeconds(5);
		if(roadTileID == 0 || (!isTileStraight && !turning && rightWay)){
			ClearCars();
		}
	}

	IEnumerator ExitDelayedColliderCheck(int lastActiveTile){
		yield return new WaitForSeconds(5);
		// The car is recycled if it still overlaps fewer than two road pieces and is still on the
		// same tile it had when it left the previous one.
		if(roadcolliders < 2  && roadTileID == lastActiveTile){
			ClearCars();	
		}
	}
	
	void OnTriggerExit(Collider other){
		string tag = other.gameObject.tag;
		
		if(tag == "straightener" ){ 
			corrector = 0;
		}else if(tag == "RoadPiece"){ 
			roadcolliders--;
			// The activeInHierarchy check avoids starting a coroutine on an object that is being
			// disabled.
			if(roadcolliders < 2 && gameObject.activeInHierarchy){
				StartCoroutine(ExitDelayedColliderCheck(roadTileID));
			}
		}else if(tag == "TurnOut" && turnStraightening){ 
			carTransform.rotation = other.gameObject.transform.rotation;
			turnStraightening = false;
			
		}else if(tag == "car"){
			carsInFront--;
			if(carsInFront == 0){
				NoCarInFront();
			}
		}else if(other.gameObject.tag == "RoadSpawner" && honked){
			honked = false;
		}
	}
	/// <summary>
	/// Setting the speed ahead to the car's own cruise speed keeps the braking conditions from
	/// matching until a new car is detected.
	/// </summary>
	void NoCarInFront() {
		coasting = false;
		braking = false;
		carInFrontSpeed = carInitialSpeed;
		carInFrontName = string.Empty;
		carInFront = null;
	}

	/// <summary>
	/// Sets carCurrentSpeed directly rather than easing it down; Accelerate brings it back up
	/// later.
	/// </summary>
	public void Brake(){

		if(brakeTargetSpeed < carCurrentSpeed){
			// Rear lights flash only when the drop is more than 1.5, e.g. from 25 to a target of
			// 23.
			if(carCurrentSpeed - brakeTargetSpeed > 1.5f){ // only light braking won't turn on
				StartCoroutine(ActivateRearLights());
				braking = true;
			}
			
			// If the car ahead is faster than this car's cruise speed, both the target and the
			// current speed are capped at cruise speed.
			if(carInFrontSpeed > carInitialSpeed){
				if(brakeTargetSpeed > carInitialSpeed){
					brakeTargetSpeed = carInitialSpeed;
				}
				if(carCurrentSpeed > carInitialSpeed){
					carCurrentSpeed = carInitialSpeed;
				}
			}else{
				if(isTooClose){
					// Cars flagged isTooClose drop 0.3 to 0.8 below the car ahead; others drop 0
					// to 0.2 below it.
					brakeTargetSpeed = carInFrontSpeed - (0.3f + Random.value*0.5f);
				}else{
					brakeTargetSpeed = carInFrontSpeed - (Random.value*0.2f);
				}
				carCurrentSpeed = brakeTargetSpeed;
			}
			
			
			braking = false;
			
			// This threshold is not squared, unlike the braking range, so it only matches at a
			// much smaller distance value. When it does, the car snaps to 0.3 below the car ahead.
			if(carDistanceFromFront < popDistance + minDistanceFromFront){
				brakeTargetSpeed = carInFrontSpeed - 0.3f;
				carCurrentSpeed = brakeTargetSpeed;
			}
			
			// A car slower than 2 is recycled rather than left crawling.
			if(carCurrentSpeed < 2 ){
				ClearCars();
			}
		}
	}
	
	/// <summary>
	/// The enabled check stops overlapping calls from cutting short a flash that is already on;
	/// each flash lasts 0.3 to 0.6 s.
	/// </summary>
	IEnumerator ActivateRearLights(){
		if(!rearLights.enabled ){
			rearLights.enabled = true;
			yield return new WaitForSeconds(0.3f + Random.value * 0.3f);
			rearLights.enabled = false;
		}
	}
	
	void Accelerate() {
		
		if(carCurrentSpeed < carInitialSpeed){
			// The step is added once per frame with no deltaTime, e.g. 0.05/2 = 0.025 per frame;
			// Update caps the result at carInitialSpeed.
			carCurrentSpeed += accelerationPower/2;
			braking = false;
			accelerating = true;
			coasting = false;
		}
	}
	
	void Coast(){
		accelerating = false;
		braking = false;
		coasting = true;
	}

	void WillUseBlinkers(){

		// Blinkers are always used on difficulty 0, 85% of the time on 1, 65% on 2, and never on
		// any other level.
		if(difficultyLevel == 0
		   || (difficultyLevel == 1 && Random.value < 0.85f)
		   || (difficultyLevel == 2 && Random.value < 0.65f)
		   ){
			willBlink = true;
		}else{
			willBlink = false;
		}
	}

	/// <summary>
	/// Outer lanes always move toward the middle lane (0), and the middle lane picks a side at
	/// random. With one lane each way, newlane stays equal to lane, so Update ends the change on
	/// the next frame.
	/// </summary>
	void ChangeLane(){
		if(gameManagerSingleton.Instance.gameLevel){
			if(HighwayPathManager.Instance.lanesEachWay == 3){
				if(lane == -1 || lane == 1){
					newlane = 0;
				}else{
					if(Random.value > 0.5f){
						newlane = 1;
					}else{
						newlane = -1;
					}
				}
			}else if(HighwayPathManager.Instance.lanesEachWay == 2){
				if(lane == 1){
					newlane = 0;
				}else{
					newlane = 1;
				}
			}else{
				newlane = lane;
			}
		}else if(!twoWay){
			
			if(lane == -1 || lane == 1){
				newlane = 0;
			}else{
				if(Random.value > 0.5f){
					newlane = 1;
				}else{
					newlane = -1;
				}
			}
		}else{
			
			if(lane == 1){
				newlane = 0;
			}else{
				newlane = 1;
			}
		}
		currentChanginglane = lane;
		laneChange = true;
		CheckLane();
		// If laneOccupied is already true right after the checker is placed, the change is
		// abandoned and the flag cleared.
		if(laneOccupied){
			laneChange = false;
			laneOccupied = false;

		}
	}

	void ChangeLaneOld(){
		
		if(!twoWay){

			if(lane == -1 || lane == 1){
				newlane = 0;
			}else{
				if(Random.value > 0.5f){
					newlane = 1;
				}else{
					newlane = -1;
				}
			}
		}else{
			
			if(lane == 1){
				newlane = 0;
			}else{
				newlane = 1;
			}
		}
		currentChanginglane = lane;
		laneChange = true;
		CheckLane();
		if(laneOccupied){
			laneChange = false;
			laneOccupied = false;
		}
	}

	Vector3 checkPos = Vector3.zero;
	void CheckLane(){
		// Lanes are 4.5 units apart, so moving from lane 0 to lane 1 places the checker 4.5 units
		// to the car's right.
		distanceToLane = (newlane - currentChanginglane)*4.5f;
		localOffset = new Vector3(distanceToLane, 0, 0);
		checkPos = carTransformPosition + carTransform.rotation * localOffset;
		laneCheckerTransform.position = new Vector3(checkPos.x,1f,checkPos.z);
		laneCheckerTransform.rotation = carTransform.localRotation;
		
		if(!laneChecker.activeSelf){ 
			laneChecker.SetActive(true);
		}
	}

	void CheckLaneOld(){

		distanceToLane = (newlane - currentChanginglane)*4.5f;
		localOffset = new Vector3(distanceToLane, 0, 0);

		checkPos = carTransformPosition + carTransform.rotation * localOffset;
		// Probes three 0.2-radius spheres in the target lane (centre, then half a car length
		// forward, then half back). Another car, or a RoadSpawner on difficulty below 2, marks the
		// lane occupied.
		Collider[] checkPosCollision = Physics.OverlapSphere(checkPos, 0.2f);
		for(int i=0; i < checkPosCollision.Length; i++){
			if((checkPosCollision[i].tag == "car" && checkPosCollision[i].transform.root.gameObject != gameObject) ||
			   (checkPosCollision[i].tag == "RoadSpawner" && difficultyLevel < 2) ){
				laneOccupied = true;
			}
		}

		// Check middle
		if(!laneOccupied){
			localOffset = new Vector3(distanceToLane, 0.3f, carLength/2f);
			checkPos = carTransformPosition + carTransform.rotation * localOffset;
			Collider[] checkPosCollision2 = Physics.OverlapSphere(checkPos, 0.2f);
			for(int i=0; i < checkPosCollision2.Length; i++){
				if( (checkPosCollision2[i].tag == "car" && checkPosCollision2[i].transform.root.gameObject != gameObject) ||
				   (checkPosCollision2[i].tag == "RoadSpawner" && difficultyLevel < 2) ){
					laneOccupied = true;
				}
			}
		}

		// check back
		if(!laneOccupied){
			localOffset = new Vector3(distanceToLane, 0.3f, - carLength/2f);
			checkPos = carTransformPosition + carTransform.rotation * localOffset;
			Collider[] checkPosCollision3 = Physics.OverlapSphere(checkPos, 0.2f);
			for(int i=0; i < checkPosCollision3.Length; i++){
				if((checkPosCollision3[i].tag == "car" && checkPosCollision3[i].transform.root.gameObject != gameObject) ||
				   (checkPosCollision3[i].tag == "RoadSpawner" && difficultyLevel < 2) ){
					laneOccupied = true;
				}
			}
		}
	}

	void Blinkers(){
		// PingPong with period 2/1.8 (about 1.1 s) is above 0.5 half the time. Update turns both
		// blinkers off every frame, so this makes them flash.
		blink = Mathf.PingPong(Time.time*1.8f + blinkTime, 1);
		if(blink  > 0.5f){
			if(newlane - currentChanginglane < 0){
				leftBlinker.enabled = true;
			}else{
				rightBlinker.enabled = true;
			}

			
		}
	}

	void LaneChanged(){
		laneChange = false;
		lane = newlane;
		laneChecker.SetActive(false);
	}

	/// <summary>
	/// The thresholds use the SqrDistanceXZ value. The car is recycled above 1,200,000; it is
	/// hidden above 120,000 and shown again below 110,000, and the gap stops it flickering at the
	/// boundary.
	/// </summary>
	void CheckDistanceFromPlayer(){
		carDistanceFromPlayer = carTransformPosition.SqrDistanceXZ(motorcycleTransform.position); 

		if(carDistanceFromPlayer > 1200000){
			ClearCars();
		}else if(carDistanceFromPlayer > 120000){
			if(rend.enabled){
				rend.enabled = false;
				randomizerGameObject.SetActive(false);

			}
		}else if(carDistanceFromPlayer < 110000){
			if(!rend.enabled){
				rend.enabled = true;
				randomizerGameObject.SetActive(true);
			}
		}

		// Lane changes and body animation run only near the player on game levels, and always on
		// other levels.
		if(carDistanceFromPlayer < 14400 || !gameLevel){
		
			if(canChangeLane && !laneChange && corrector == 0){
				// A right-way car changes lane when honked at, and on any call with a 3.5% chance.
				if((motorcycleHonked && rightWay) || Random.value < 0.035f){
					if(motorcycleHonked){
						motorcycleHonked = false;
						
						// After a honk, blinker use is re-rolled with the chance shown here;
						// otherwise willBlink keeps its previous value.
						if(difficultyLevel == 0
						   || (difficultyLevel == 1 && Random.value > 0.3f)
						   || (difficultyLevel == 2 && Random.value > 0.1f)
						   ){
							WillUseBlinkers();
						}
						ChangeLane();
					}else{
						WillUseBlinkers();
						ChangeLane();
					}
				}
			}

			if(!bodyMovementActivated){
				bodyMovementActivated = true;
			}
		}else if(bodyMovementActivated){
			bodyMovementActivated = false;
		}

		// Audio stops above 3600 and starts below 3480; between the two, the current state is
		// kept.
		if(carDistanceFromPlayer > 3600 || Time.timeScale == 0){
			if(audioS.isPlaying){
				audioS.Stop();
			}
		}else if (carDistanceFromPlayer < 3480 && !audioS.isPlaying && audioS.isActiveAndEnabled && Time.timeScale != 0){
			audioS.Play();
		}

		// LOD 0 with shadow and real wheels is chosen below 2900, or below 22500 after the player
		// crashes. LOD 1 is used between 3000 and 29500, and LOD 2 above 30500. In the gaps the
		// current LOD is kept.
		if((carDistanceFromPlayer < 2900 && selectedBodyLOD != 0) || ((carDistanceFromPlayer < 22500) && motoInputScript.playerCrash)) {
			propWheels = false;
			selectedBodyLOD = 0;
			shadowGameObject.SetActive(true);
			carMesh.mesh = body[selectedBodyLOD];
			if(isBike){
				riderMesh.mesh = rider[selectedBodyLOD];
			}
			if(!activeWheelsGameObject.activeSelf){
				activeWheelsGameObject.SetActive(true);
			}
		}else if(carDistanceFromPlayer > 3000 && carDistanceFromPlayer < 29500 && selectedBodyLOD != 1){ //enough to get all cars to be lod0 if needed
			propWheels = true; 
			selectedBodyLOD = 1;
			shadowGameObject.SetActive(false);
			carMesh.mesh = body[selectedBodyLOD];
			if(isBike){
				riderMesh.mesh = rider[selectedBodyLOD];
			}
			if(activeWheelsGameObject.activeSelf){
				activeWheelsGameObject.SetActive(false);
			}
		}else if(carDistanceFromPlayer > 30500 && selectedBodyLOD != 2){
			propWheels = true;
			selectedBodyLOD = 2;
			carMesh.mesh = body[selectedBodyLOD];
			if(isBike){
				riderMesh.mesh = rider[selectedBodyLOD];
			}
			if(activeWheelsGameObject.activeSelf){
				activeWheelsGameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Everything here is skipped while the game is paused or timeScale is 0, so the car neither
	/// moves nor animates.
	/// </summary>
	void Update(){
		if (!motoInputScript.paused && Time.timeScale != 0){  
			carTransformPosition = carTransform.position;
			// Engine pitch rises with speed, e.g. at the top of its possible range (carBaseSpeed +
			// carSpeedRange) it is baseCarPitch + 1.
			audioS.pitch = baseCarPitch + carCurrentSpeed/(carBaseSpeed + carSpeedRange);

			if(inControl ){

				if(carsInFront == 0){
					NoCarInFront();
				}

				if(bodyMovementActivated){
					CarBodyMovement();
				}
				// Blinkers are turned off each frame; Blinkers() turns one back on during the lit
				// half of its cycle.
				if(leftBlinker.enabled){
					leftBlinker.enabled = false;	
				}

				if(rightBlinker.enabled){
					rightBlinker.enabled = false;
				}

				if(!coasting && carCurrentSpeed < carInitialSpeed){
					Accelerate();
				}else{
					accelerating = false;
				}

				if(carCurrentSpeed > carInitialSpeed){
					carCurrentSpeed	= carInitialSpeed;
				}
			
				
				if(laneChange && willBlink){
					Blinkers();
				}
				
				if(!turningLeft && !turningRight){

					previousCarBodyPingPong = carBodyPingPong;

					if(!turning){
						// Gives a smooth sideways oscillation between -carSway/2 and +carSway/2,
						// with one pass every swayDuration seconds; only the change from the last
						// frame is applied as a translation.
						carBodyPingPong = Mathf.SmoothStep(0, carSway, Mathf.PingPong((Time.time - pausedTime) / swayDuration , 1)) - carSway/2;
					}
					newPosX = carBodyPingPong - previousCarBodyPingPong;

					newPosX += corrector;
					if(carBodyPingPong > previousCarBodyPingPong){
						leanLeft = false;
					}else{
						leanLeft = true;
					}
					carTransform.Translate(newPosX, 0, carCurrentSpeed * Time.deltaTime);
				}else if(turningRight){
					// Angular speed in degrees per second is carCurrentSpeed*58/radius, e.g. speed
					// 20 at radius 200 gives 5.8.
					carTransform.RotateAround(turnCenter, Vector3.up, Time.deltaTime * (carCurrentSpeed * 58) / distanceFromTurnCenter);
					
				}else if(turningLeft){
					carTransform.RotateAround(turnCenter, Vector3.up, -Time.deltaTime * (carCurrentSpeed * 58) / distanceFromTurnCenter);
				}
				
				
				if(laneChange){
					if (laneCheckEnum == 1){
						CheckLane();
						laneCheckEnum = 0;
					}else{
						laneCheckEnum++;
					}

					// If the target lane is blocked mid-change, the target reverts to the original
					// lane and the car slides back.
					if(laneOccupied){
						newlane = lane;
						laneOccupied = false;
					}

					// Moves carCurrentSpeed/50 lanes per second; each fraction of a lane is
					// applied as 4 units of sideways translation.
					newCurrentChanginglane = Mathf.MoveTowards(currentChanginglane, newlane, (carCurrentSpeed/50) * Time.deltaTime );
					carTransform.Translate((newCurrentChanginglane - currentChanginglane)*4,0,0);
					currentChanginglane = newCurrentChanginglane;
					
					// Equality is reached exactly because MoveTowards lands on its target.
					if(currentChanginglane == newlane){
						LaneChanged();
					}
				}
				
			}
			
		}else if(Time.timeScale == 0 && audioS.isPlaying){
			
			audioS.Stop();
		}
	}
	
	/// <summary>
	/// Body pitch (dive), roll (lean), yaw and vertical bob are rebuilt from the current flags each
	/// frame, then eased toward with Slerp. Brake lights pitch the nose by +2 degrees and
	/// acceleration by -1 degree, and both halve the bob.
	/// </summary>
	void CarBodyMovement(){
		
		
		carDive = 0;
		carLean = 0;
		actualBob = carBob;
		carVisualRot= 0;
		
		if(rearLights.enabled){
			carDive = 1;
			actualBob = carBob/2f;
		}else if(accelerating){
			carDive = -0.5f;
			actualBob = carBob/2f;
		}
		if(laneChange){
			if(lane - newlane == -1){
				carLean = (-1) * (carCurrentSpeed/carInitialSpeed);
				actualBob = carBob/2f;
			}else if(lane - newlane == 1){
				carLean = (1) * (carCurrentSpeed/carInitialSpeed);
				actualBob = carBob/2f;
			}
			
			// Bikes lean the other way and yaw more (4.5 instead of 2.5 degrees per lane of
			// remaining offset).
			if(isBike){
				carLean = -carLean;
				carVisualRot = (4.5f*(newlane - currentChanginglane));
			}else{
				carVisualRot = (2.5f*(newlane - currentChanginglane));
			}
			

		}
		if(!turningLeft && !turningRight && !turning){
			
			// Yaw follows the direction of the sway, so the car points the way it is drifting.
			if(previousCarBodyPingPong > carBodyPingPong){
				carVisualRot -= 4f/swayDuration * ((carSway /2f) - (carBodyPingPong));
				
			}else{
				carVisualRot += 4f/swayDuration *((carBodyPingPong) - (carSway/2f));
			}

			if(isBike){
				if(leanLeft){
					carLean -= 3f/swayDuration*((carSway /2f) - (Mathf.Abs(carBodyPingPong)));
				}else{
					carLean += 3f/swayDuration*((carSway /2f) - (Mathf.Abs(carBodyPingPong)));
				}
			}
		
		}else if(turningLeft){
			carLean += (-2) * (carCurrentSpeed/carInitialSpeed);
			actualBob = carBob/2f;		
		}else if(turningRight){
			carLean += (2) * (carCurrentSpeed/carInitialSpeed);
			actualBob = carBob/2f;		
		}
		
		if(isBike){
			// A bike's lean is scaled by 4 and by its speed ratio, and a slow ±0.5 degree wobble
			// is added.
			carLean = -(4f*carLean*(carCurrentSpeed/carInitialSpeed)) + (-0.5f + Mathf.PingPong(Time.time,1f));
			actualBob = carBob/1.5f;
		}
		
		
		// The bob offset is at most ±0.1*actualBob around the original height; the blinkTime-based
		// phase keeps cars from bobbing in unison.
		Vector3 newCarBodyLocalPosition = new Vector3(carBodyOriginalLocalPos.x , carBodyOriginalLocalPos.y + 0.2f*actualBob*(-0.5f + Mathf.PingPong(Time.time + blinkTime*2,1f)), carBodyOriginalLocalPos.z);
		carBodyTransform.localPosition = Vector3.Slerp(carBodyTransform.localPosition , newCarBodyLocalPosition , Time.deltaTime);
		
		Quaternion carNewSwayQuaternion = Quaternion.Euler(carQuaternion.eulerAngles.x + carDive*2 , QuaternizeTarget(carQuaternion.eulerAngles.y), carQuaternion.eulerAngles.z + carLean);
		carBodyTransform.localRotation = Quaternion.Slerp(carBodyTransform.localRotation,carNewSwayQuaternion, Time.deltaTime*2f);
		
		if(isBike){
			activeWheelsTransform.localRotation = carBodyTransform.localRotation;
		}

		
		Quaternion carVisualNewRotationQuaternion = Quaternion.Euler(carVisualQuaternion.eulerAngles.x, QuaternizeTarget(carVisualQuaternion.eulerAngles.y + carVisualRot), carVisualQuaternion.eulerAngles.z); 
		carVisualTransform.localRotation = Quaternion.Slerp(carVisualTransform.localRotation,carVisualNewRotationQuaternion, Time.deltaTime);
		 
		
	}
	
	/// <summary>
	/// Wraps an angle into range by a single step: 370 becomes 10 and -20 becomes 340, while
	/// exactly 360 is left as is.
	/// </summary>
	float QuaternizeTarget(float input){

		if(input > 360){
			input -= 360;
		}else if(input < 0){
			input += 360;
		}
		
		return input;
	}

	public void ClearCars(){

		// The activeSelf check is needed because a coroutine cannot be started on an inactive
		// object.
		if(!clearingCars && gameObject.activeSelf){
			StartCoroutine(ReallyClearCars());
		}
	}

	IEnumerator ReallyClearCars(){

		clearingCars = true;

		// A 0 to 0.2 second random delay spreads out cars that are cleared on the same frame.
		yield return new WaitForSeconds(Random.value * 0.2f);
		StopAllCoroutines();

		laneChecker.SetActive(false);

		turningLeft = false;
		turningRight = false;
		turning = false;
		driversEyesTransform.localRotation = driversEyesInitial;
		laneChange = false;
		braking = false;
		coasting = false;

		rearLights.enabled = false;

		accelerating = false;

	
		corrector = 0;
		
		inControl = true;
		roadcolliders = 0;
		roadTileID = 0;
		SetColor();
		carInitialSpeed = carBaseSpeed + carSpeedRange * Random.value;
		carCurrentSpeed = carInitialSpeed;
		carInFrontSpeed = carInitialSpeed;
		brakeTargetSpeed = carInitialSpeed;
		carDistanceFromPlayer = 0f; 
		carBodyPingPong = 0;
		
		propWheels = true;
		selectedBodyLOD = 2;
		// Cars restart at the lowest-detail LOD without shadow or active wheels;
		// CheckDistanceFromPlayer raises the detail as the player comes near.
		carMesh.mesh = body[selectedBodyLOD];
		if(isBike){
			riderMesh.mesh = rider[selectedBodyLOD];
		}
		activeWheelsGameObject.SetActive(false);
		
		rend.enabled = true;
		if(shadowGameObject.activeSelf){
			shadowGameObject.SetActive(false);
		}
		mirrorFlipContainer.SetActive(true);
		
		if(gameLevel){
			HighwayPathManager.Instance.Cars.Push(gameObject);
			// clearingCars is reset before deactivating, so the car can be cleared again after the
			// pool reuses it.
			clearingCars = false;
			gameObject.SetActive(false);
			if(!rightWay){
				// Wrong-way cars ask the manager for a replacement when they leave.
				HighwayPathManager.Instance.RespawnOtherWayCar();
			}
		}else{
			clearingCars = false;
			// Outside game levels the car is not pooled; it returns to the pose and lane captured
			// in Awake.
			carTransform.position = initialCarPositionForDemoLevels;
			carTransformPosition = carTransform.position;
			carTransform.rotation = initialCarRotationForDemoLevels;
			lane = initialLaneForDemoLevels;
		}
	}
}
