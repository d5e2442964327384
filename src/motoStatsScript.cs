/*
 * Keeps one bike's saved state under keys built from the game object's name, reading ownership,
 * distance and the wheelie unlock in Awake and copying the global currency every frame.
 * MotoPartsCheck settles the fitted variant of each category, shows it through PartChanger and
 * turns tuning stages plus part levels into the final stats. The garage customises through
 * messages: a CustomizeSelect call picks a category, Next/PreviousCustomPart move shownPart, and
 * ShowPartDetails refreshes the fields the UI reads. Buying or selecting a part writes the saved
 * index and reruns MotoPartsCheck; purchases go through the game manager's currency, with a
 * confirm screen when cash is short.
 */
using UnityEngine;

/// <summary>
/// The bike: stock and final stats, ownership, buying and selling, tuning stages, parts and
/// distance ridden. Sits on the root of each bike prefab; child 0 holds one child per part
/// category, each holding its variants (BikePartInfo), variant 0 being stock.
/// </summary>
public class motoStatsScript : MonoBehaviour {

	// Identity and price
	public string motoCompany;
	public string motoName;
	public int motoPrice;
	// Stat shares; their sum prices the upgrades
	public int accelPercentage, topSpdPercentage, sensPercentage, brksPercentage;

	// Stock stats, within gameManagerSingleton's motoMin*/motoMax* ranges
	public float motoAcceleration = 4f;
	public float motoTopSpeed = 180f;
	public float motoSensitivity = 1.4f;
	public float motoBrakePower = 0.4f;
	public float motoInertia = 0.04f;
	public float motoMaxRevs = 10000f;
	public float motoMinRevs = 1200f;
	public int motoGears = 6;
	public int maxWheelieGear = 2;

	// Sound
	public float motoInitialEnginePitch = 0.5f;
	public float hornPitch = 1f;
	public float intakePitch = 1f;
	public AudioClip motoSound, motoStarter, motoSoundGearbox, motoIntakeSound;

	// Build
	public float initialZRotation;
	public Vector3 seatPosition;
	public bool leftSideExhaust, leftSideRearBrake;
	public GameObject sideStand;
	public Color motoOriginalMainColor, motoOriginalSecColor, motoOriginalDetailColor, motoOriginalFrameColor;

	// Handed over by MotoSpawner
	[HideInInspector]public bool randomMotorcycle, randomColorsButStock;

	// Keys, prefixed with the instance name as the cloud save writes them
	[HideInInspector]public string motoPrefsName;
	[HideInInspector]public string motoPartsKey, motoSpeedUpgradeKey, motoHandlingUpgradeKey, motoBrakesUpgradeKey;
	private string motoOwnedKey, motoKmKey, motoWheeliesKey;

	[HideInInspector]public bool motoOwned, owned;
	[HideInInspector]public int currency;
	[HideInInspector]public float kmRiden;
	// The distance when this bike was spawned (a ride's start), so a run saved again counts once
	private float kmAtStart;
	[HideInInspector]public bool wheeliesUnlocked;
	[HideInInspector]public float motoFinalAcceleration, motoFinalTopSpeed, motoFinalSensitivity, motoFinalBrakePower;
	[HideInInspector]public int[] motoParts;

	// The part category being customised and the variant shown
	[HideInInspector]public string selectedCategoryString = "";
	[HideInInspector]public string partStockOrNot = " ";
	[HideInInspector]public string partDescription = "";
	[HideInInspector]public string partCostString = "";
	[HideInInspector]public Color partCostColor = Color.white;
	[HideInInspector]public bool canBuy, canSelect, firstCustomPart, lastCustomPart;
	private int selectedCategory = -1;
	private int shownPart;

	// Category order of child 0; Exhaust is 3, as the ride reads it
	private static readonly string[] categoryTitles = {
		"HANDLEBARS", "MIRRORS", "FRONT LIGHTS", "EXHAUST", "INSTRUMENTS", "FRONT FENDER", "REAR FENDER",
		"SIDE COVERS", "SEAT", "TANK", "FORKS", "REAR SUSPENSION", "SHOCKS", "BRAKES", "TYRES",
		"REAR BRAKE", "WHEELS", "INTAKE", "MOTOR", "REAR LIGHT"
	};

	void Awake () {
		motoPrefsName = gameObject.name;
		motoPartsKey = motoPrefsName + "_part_";
		motoSpeedUpgradeKey = motoPrefsName + "SpeedUpgrade";
		motoHandlingUpgradeKey = motoPrefsName + "HandlingUpgrade";
		motoBrakesUpgradeKey = motoPrefsName + "BrakesUpgrade";
		motoOwnedKey = motoPrefsName + "_Bike_Owned";
		motoKmKey = motoPrefsName + "_KmRiden";
		motoWheeliesKey = motoPrefsName + "_WheeliesUnlocked";

		// One slot per category child of child 0; the entries are filled only by MotoPartsCheck,
		// so until it runs every category reads as variant 0.
		motoParts = new int[Categories ().childCount];
		ReadOwnership ();
		kmRiden = GamePlayerPrefs.GetFloat (motoKmKey, 0f);
		kmAtStart = kmRiden;
		// Uses the same 15 km threshold as SaveDistance, so a bike already past it counts as
		// unlocked even if the flag was never saved.
		wheeliesUnlocked = GamePlayerPrefs.GetInt (motoWheeliesKey, 0) == 1 || kmRiden >= 15f;
		currency = gameManagerSingleton.currency;
	}

	void Update () {
		// Copied every frame so the UI fields reading currency follow purchases made anywhere.
		currency = gameManagerSingleton.currency;
	}

	Transform Categories () {
		return transform.GetChild (0);
	}

	void ReadOwnership () {
		motoOwned = GamePlayerPrefs.GetInt (motoOwnedKey, 0) == 1;
		owned = motoOwned;
	}

	// BUYING AND SELLING =========================
	public void BuyMotorcycle () {
		if (motoOwned) {
			return;
		}
		// Ownership is written only when CurrencyTake succeeds, then read back so motoOwned and
		// owned both follow the saved key.
		if (gameManagerSingleton.Instance.CurrencyTake (motoPrice)) {
			GamePlayerPrefs.SetInt (motoOwnedKey, 1);
			ReadOwnership ();
		} else {
			NeedMoreCash (motoPrice, "to buy this motorcycle");
		}
	}

	public void SellMotorcycle () {
		if (!motoOwned) {
			return;
		}
		// With the key gone, ReadOwnership falls back to 0 and the bike reads as not owned; the
		// full motoPrice goes back to the player.
		GamePlayerPrefs.DeleteKey (motoOwnedKey);
		ReadOwnership ();
		gameManagerSingleton.Instance.CurrencyGive (motoPrice);
	}

	void NeedMoreCash (int price, string purpose) {
		// Quotes only the shortfall: a price of 5000 with 3000 held asks for an extra 2000.
		string priceString = gameManagerSingleton.Instance.CurrencyToString (price - gameManagerSingleton.currency);
		gameManagerSingleton.Instance.DualConfirmScreenEnable ("You need an extra " + priceString + " " + purpose + ". \n \n Do you want to buy some cash now?", "currencyScreenEnable");
	}

	// STATS =========================
	/// <summary>
	/// Each tuning stage and each level of a fitted part adds motoTunMult percent of the stat's
	/// range; engine stages raise acceleration and top speed, handling sensitivity, brakes brake
	/// power. No stat goes past the top of its range.
	/// </summary>
	public void MotoPartsCheck () {
		// One total of partLevel over the fitted variants of all categories; that same total is
		// added to every stat, not only to the stat a part's category suggests.
		int partLevels = 0;
		for (int i = 0; i < motoParts.Length; i++) {
			// FittedPart also writes the result back into motoParts, which CustomizeSelect and
			// ShowPartDetails later compare against.
			motoParts[i] = FittedPart (i);
			BikePartInfo info = PartInfo (i, motoParts[i]);
			if (info != null) {
				partLevels += info.partLevel;
			}
		}
		PartChanger ();

		// Example: motoTunMult 10 gives step 0.1; acceleration with range 2..6, stock 4 and 3
		// levels becomes 4 + 3 × 0.1 × 4 = 5.2, while 6 levels would give 6.4 and be capped at 6.
		float step = gameManagerSingleton.motoTunMult * 0.01f;
		int speedStage = GamePlayerPrefs.GetInt (motoSpeedUpgradeKey, 0);
		int handlingStage = GamePlayerPrefs.GetInt (motoHandlingUpgradeKey, 0);
		int brakesStage = GamePlayerPrefs.GetInt (motoBrakesUpgradeKey, 0);
		motoFinalAcceleration = Tuned (motoAcceleration, speedStage + partLevels, step, gameManagerSingleton.motoMinAcc, gameManagerSingleton.motoMaxAcc);
		motoFinalTopSpeed = Tuned (motoTopSpeed, speedStage + partLevels, step, gameManagerSingleton.motoMinSpd, gameManagerSingleton.motoMaxSpd);
		motoFinalSensitivity = Tuned (motoSensitivity, handlingStage + partLevels, step, gameManagerSingleton.motoMinSen, gameManagerSingleton.motoMaxSen);
		motoFinalBrakePower = Tuned (motoBrakePower, brakesStage + partLevels, step, gameManagerSingleton.motoMinBrk, gameManagerSingleton.motoMaxBrk);
	}

	static float Tuned (float stock, int levels, float step, float min, float max) {
		// Only the top of the range is applied here; below it the stock value plus the increments
		// is returned as is.
		return Mathf.Min (stock + levels * step * (max - min), max);
	}

	// DISTANCE =========================
	public void SaveDistance (float km) {
		// Adds the ride's distance to the value read at spawn, not to kmRiden, so saving a growing
		// total twice counts it once: 10 saved, then SaveDistance(2) and SaveDistance(3), stores
		// 13.
		kmRiden = kmAtStart + km;
		GamePlayerPrefs.SetFloat (motoKmKey, kmRiden);
		if (kmRiden >= 15f) {
			wheeliesUnlocked = true;
			GamePlayerPrefs.SetInt (motoWheeliesKey, 1);
		}
	}

	// PARTS =========================
	int FittedPart (int category) {
		int count = Categories ().GetChild (category).childCount;
		// randomColorsButStock is checked first, so with both flags set the bike gets stock parts.
		if (randomColorsButStock) {
			return 0;
		}
		if (randomMotorcycle) {
			return Random.Range (0, count);
		}
		// A saved index past the category's end is pulled back to its last variant: index 7 in a
		// category of 5 variants gives 4.
		return Mathf.Clamp (GamePlayerPrefs.GetInt (motoPartsKey + category, 0), 0, count - 1);
	}

	BikePartInfo PartInfo (int category, int part) {
		Transform variants = Categories ().GetChild (category);
		// Returns null for an index past the last variant instead of reading a missing child.
		return part < variants.childCount ? variants.GetChild (part).GetComponent<BikePartInfo> () : null;
	}

	bool PartOwned (int category, int part) {
		// Variant 0 counts as owned without any saved flag; other variants need the flag saved by
		// BuySelectedPart.
		return part == 0 || GamePlayerPrefs.GetInt (motoPartsKey + category + "_" + part + "_Owned", 0) == 1;
	}

	public void AllPartsDeactivator () {
		foreach (Transform category in Categories ()) {
			foreach (Transform part in category) {
				part.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>Shows the fitted variant of every category.</summary>
	public void PartChanger () {
		for (int i = 0; i < motoParts.Length; i++) {
			ShowPart (i, motoParts[i]);
		}
	}

	void ShowPart (int category, int part) {
		Transform variants = Categories ().GetChild (category);
		for (int j = 0; j < variants.childCount; j++) {
			variants.GetChild (j).gameObject.SetActive (j == part);
		}
	}

	/// <summary>Away from the garage only the fitted parts are kept.</summary>
	public void PartsDestructor () {
		// In the garage every variant is kept so it can be browsed; elsewhere the inactive
		// variants, the ones PartChanger hid, are destroyed.
		if (Application.loadedLevelName == "Garage") {
			return;
		}
		foreach (Transform category in Categories ()) {
			foreach (Transform part in category) {
				if (!part.gameObject.activeSelf) {
					Destroy (part.gameObject);
				}
			}
		}
	}

	public void MirrorSetup () {
		gameManagerSingleton.Instance.ChangedMirrorPos ();
	}

	public void CloseSideStand () {
		sideStand.GetComponent<Renderer> ().enabled = false;
	}

	/// <summary>
	/// After a version change: a fitted part no longer offered where it was bought is removed,
	/// and its price reimbursed.
	/// </summary>
	public void CheckMotoPartsForPossibleChanges () {
		for (int i = 0; i < Categories ().childCount; i++) {
			// Only non-stock saved choices are checked; the name saved at purchase must still
			// match the variant now at that index.
			int part = GamePlayerPrefs.GetInt (motoPartsKey + i, 0);
			if (part == 0) {
				continue;
			}
			BikePartInfo info = PartInfo (i, part);
			string boughtName = GamePlayerPrefs.GetString (motoPartsKey + i + "_" + part + "_Name", "-");
			if (info != null && info.partName == boughtName) {
				continue;
			}
			// A variant that still exists under another name refunds its current price; an index
			// that no longer exists refunds nothing. Either way the category goes back to stock
			// and the part's keys are removed.
			if (info != null) {
				gameManagerSingleton.Instance.reimbursement += info.partPrice;
			}
			GamePlayerPrefs.SetInt (motoPartsKey + i, 0);
			GamePlayerPrefs.DeleteKey (motoPartsKey + i + "_" + part + "_Owned");
			GamePlayerPrefs.DeleteKey (motoPartsKey + i + "_" + part + "_Name");
		}
	}

	// Customising: the CustomizeSelect messages choose a category, the variants are browsed on
	// the bike itself.
	void CustomizeSelectHandleBars () { CustomizeSelect (0); }
	void CustomizeSelectMirrors () { CustomizeSelect (1); }
	void CustomizeSelectFrontLights () { CustomizeSelect (2); }
	void CustomizeSelectExhaust () { CustomizeSelect (3); }
	void CustomizeSelectInstruments () { CustomizeSelect (4); }
	void CustomizeSelectFrontFender () { CustomizeSelect (5); }
	void CustomizeSelectRearFender () { CustomizeSelect (6); }
	void CustomizeSelectSideCovers () { CustomizeSelect (7); }
	void CustomizeSelectSeat () { CustomizeSelect (8); }
	void CustomizeSelectTank () { CustomizeSelect (9); }
	void CustomizeSelectForks () { CustomizeSelect (10); }
	void CustomizeSelectRearSuspension () { CustomizeSelect (11); }
	void CustomizeSelectShocks () { CustomizeSelect (12); }
	void CustomizeSelectBrakes () { CustomizeSelect (13); }
	void CustomizeSelectTyres () { CustomizeSelect (14); }
	void CustomizeSelectRearBrake () { CustomizeSelect (15); }
	void CustomizeSelectWheels () { CustomizeSelect (16); }
	void CustomizeSelectIntake () { CustomizeSelect (17); }
	void CustomizeSelectMotor () { CustomizeSelect (18); }
	void CustomizeSelectRearLight () { CustomizeSelect (19); }

	void CustomizeSelectNone () {
		// PartChanger puts back the fitted variants after browsing, and both arrow flags set to
		// true block NextCustomPart and PreviousCustomPart.
		PartChanger ();
		selectedCategory = -1;
		selectedCategoryString = "CUSTOMIZE";
		partStockOrNot = " ";
		partDescription = "";
		partCostString = "";
		canBuy = false;
		canSelect = false;
		firstCustomPart = true;
		lastCustomPart = true;
	}

	void CustomizeSelect (int category) {
		// Undoes any variant left showing while another category was browsed before the new one is
		// shown.
		PartChanger ();
		selectedCategory = category;
		selectedCategoryString = categoryTitles[category];
		// Browsing starts at the fitted variant of the category.
		shownPart = motoParts[category];
		ShowPartDetails ();
	}

	void NextCustomPart () {
		// A selectedCategory of -1 means no category is chosen; lastCustomPart keeps shownPart
		// within the category's variants.
		if (selectedCategory < 0 || lastCustomPart) {
			return;
		}
		shownPart++;
		ShowPartDetails ();
	}

	void PreviousCustomPart () {
		if (selectedCategory < 0 || firstCustomPart) {
			return;
		}
		shownPart--;
		ShowPartDetails ();
	}

	void ShowPartDetails () {
		ShowPart (selectedCategory, shownPart);
		BikePartInfo info = PartInfo (selectedCategory, shownPart);
		bool partOwned = PartOwned (selectedCategory, shownPart);
		firstCustomPart = shownPart == 0;
		// These two flags are the bounds the arrow handlers check before moving shownPart.
		lastCustomPart = shownPart == Categories ().GetChild (selectedCategory).childCount - 1;
		// The stock variant is labelled "Stock", but its description still comes from its
		// BikePartInfo.
		partStockOrNot = shownPart == 0 ? "Stock" : info.partCompany + " " + info.partName + " (Stage " + info.partLevel + ")";
		partDescription = info.partDescription;
		canBuy = !partOwned;
		// Selecting is offered only for an owned variant that is not already fitted.
		canSelect = partOwned && shownPart != motoParts[selectedCategory];
		if (shownPart == motoParts[selectedCategory]) {
			partCostString = "Fitted";
		} else if (partOwned) {
			partCostString = "Owned";
		} else {
			partCostString = gameManagerSingleton.Instance.CurrencyToString (info.partPrice);
		}
		// Green when owned or when the price is strictly below the held currency, otherwise red.
		partCostColor = partOwned || info.partPrice < gameManagerSingleton.currency ? new Color (89/255f, 113/255f, 62/255f) : new Color (166/255f, 61/255f, 31/255f);
	}

	void BuySelectedPart () {
		if (selectedCategory < 0 || PartOwned (selectedCategory, shownPart)) {
			return;
		}
		BikePartInfo info = PartInfo (selectedCategory, shownPart);
		if (gameManagerSingleton.Instance.CurrencyTake (info.partPrice)) {
			// The name is saved with the owned flag so CheckMotoPartsForPossibleChanges can later
			// tell whether the variant at this index is still the one bought.
			GamePlayerPrefs.SetInt (motoPartsKey + selectedCategory + "_" + shownPart + "_Owned", 1);
			GamePlayerPrefs.SetString (motoPartsKey + selectedCategory + "_" + shownPart + "_Name", info.partName);
			// A bought part is fitted straight away.
			SelectSelectedPart ();
		} else {
			NeedMoreCash (info.partPrice, "for this part");
		}
	}

	void SelectSelectedPart () {
		if (selectedCategory < 0 || !PartOwned (selectedCategory, shownPart)) {
			return;
		}
		GamePlayerPrefs.SetInt (motoPartsKey + selectedCategory, shownPart);
		GamePlayerPrefs.SetString (motoPartsKey + selectedCategory + "_" + shownPart + "_Name", PartInfo (selectedCategory, shownPart).partName);
		// MotoPartsCheck reads the index just saved back into motoParts, so stats and shown parts
		// follow the new choice.
		MotoPartsCheck ();
		// The mirrors sit on the handlebar's mount, so a handlebar change re-places them too
		if (selectedCategory == 0 || selectedCategory == 1) {
			MirrorSetup ();
		}
		// Runs last so the "Fitted" label and canSelect reflect the new fitted index.
		ShowPartDetails ();
	}
}
