/*
 * Drives the garage screen for one bike: Start caches the motoStatsScript on the first child of
 * moto and copies its price, stat percentages and GamePlayerPrefs keys. When garageTuning is set,
 * the engine, handling and brakes buttons show the stage and price of the next upgrade, and
 * upgrades are bought and saved under the selected key. Otherwise the customize buttons switch the
 * active camera and forward the chosen part to the bike by SendMessage, while Update copies the
 * bike script's part state into the texts and buttons every frame. Start has to run before any
 * button handler, because the handlers use the cached bike and keys.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Garage UI script
/// </summary>
public class upgraderScript : MonoBehaviour {

	/// <summary>
	/// Upgrade levels run from 0, shown as Stock, up to this value; at this level CategoryText
	/// shows Maxed Out and UpgradeSelectedCategory refuses to go higher.
	/// </summary>
	[HideInInspector]public int maxUpgradeLevel = 5;
	[HideInInspector]public GameObject moto;
	private GameObject motoSpawnerBike;
	[HideInInspector]public string motoPrefsName;
	/// <summary>
	/// motoStatsSum is the sum of the bike's four stat percentages and scales every upgrade price
	/// in CategoryText.
	/// </summary>
	[HideInInspector]public int motoPrice, 	motoStatsSum, selectedUpgradePrice;
	[HideInInspector]public string motoPartsKey, 
		motoSpeedUpgradeKey,
		motoHandlingUpgradeKey,
		motoBrakesUpgradeKey;

	[HideInInspector]public int motoSpeedUpgrade,		
		motoHandlingUpgrade,
		motoBrakesUpgrade;

	/// <summary>
	/// selectedCategoryKey is the prefs key that CategoryText reads and that the upgrade and reset
	/// methods write; only the three category select methods assign it.
	/// </summary>
	[HideInInspector]public string selectedCategory, selectedCategoryKey;
	//text components in UI for writing values to text
	[HideInInspector]public Text upgradeCategoryText;
	[HideInInspector]public Text upgradeStageText;
	[HideInInspector]public Text upgradeCostValueText;
	[HideInInspector]public GameObject upgradeCostValueBorder;
	[HideInInspector]public Text partDescription;
	[HideInInspector]public int selectedUpgradeLevel;
	[HideInInspector]public int selectedCustomPart;
	[HideInInspector]public int selectedCustomCategory;
	[HideInInspector]public int lastOwned;
	[HideInInspector]public bool owned;
	[HideInInspector]public Button upgradeButton;
	[HideInInspector]public Button selectButton;
	[HideInInspector]public Text upgradeUpgrade;
	private int currency;

	//colors for cost text
	[HideInInspector]public Color greenC,redC;

	/// <summary>
	/// The one camera this script keeps switched on; CameraSelect turns the previous one off before
	/// enabling the new one.
	/// </summary>
	[HideInInspector]public GameObject activeCamera;
	
	public GameObject fullViewCamera;
	public GameObject customizeCamera;
	//camera names
	public GameObject instrumentCamera;
	public GameObject headLampCamera;
	public GameObject handlebarCamera;
	public GameObject mirrorCamera;
	public GameObject frontViewCamera;
	public GameObject frontBrakeCamera;
	public GameObject sidePanelCamera;
	public GameObject seatCamera;
	public GameObject rearViewCamera;
	public GameObject rearLowCamera;
	public GameObject rearLowLeftCamera;
	public GameObject engineCamera;
	public GameObject intakeCamera;
	public GameObject exhaustCamera;
	public GameObject exhaustLeftCamera;
	public GameObject swingarmCamera;
	public GameObject swingarmLeftCamera;
	public GameObject lowCenterCamera;
	public GameObject tyreCamera;
	public GameObject tankCamera;
	/// <summary>
	/// Camera to return to when CameraToggle leaves customizeCamera; it stays null until the first
	/// toggle away from another camera.
	/// </summary>
	private GameObject cachedCamera;

	public GameObject leftCustomizeArrow;
	private Button leftArrowButton;
	public GameObject rightCustomizeArrow;
	private Button rightArrowButton;
	public Button cameraToggleIcon;
	void Awake () {
		// Set in Awake so the CameraSelect calls in Start already have a current camera to switch
		// off.
		activeCamera = instrumentCamera;//asign camera that is activve by default
	}

	void Start () {
//text colors		
		greenC = new Color (89/255f, 113/255f, 62/255f);
		redC = new Color (166/255f, 61/255f, 31/255f);

		leftArrowButton = leftCustomizeArrow.GetComponent<Button> ();
		rightArrowButton = rightCustomizeArrow.GetComponent<Button> ();

		// The bike is the first child of moto, and its motoStatsScript supplies the price, the
		// stats and the per-bike prefs keys.
		motoSpawnerBike =  moto.transform.GetChild(0).transform.gameObject;
		MotoStatsScript = motoSpawnerBike.GetComponent<motoStatsScript> ();
		motoPrice = MotoStatsScript.motoPrice;
		motoStatsSum = MotoStatsScript.accelPercentage + MotoStatsScript.topSpdPercentage + MotoStatsScript.sensPercentage + MotoStatsScript.brksPercentage;
		motoPrefsName = MotoStatsScript.motoPrefsName;
		//moto stats
		motoPartsKey = MotoStatsScript.motoPartsKey; 
		motoSpeedUpgradeKey = MotoStatsScript.motoSpeedUpgradeKey;
		motoHandlingUpgradeKey = MotoStatsScript.motoHandlingUpgradeKey;
		motoBrakesUpgradeKey = MotoStatsScript.motoBrakesUpgradeKey;
		// Must follow the key assignments above, since GetUpgradeStats looks the levels up by
		// those keys.
		GetUpgradeStats ();
		currency = GamePlayerPrefs.GetInt ("Currency", 0);

		//when tuning in the garage the engine category is chosen by default
		if (gameManagerSingleton.Instance.garageTuning) {
			CameraSelect (fullViewCamera);
			CategorySelectEngine ();		
		} else {
			CustomizeSelectNone ();
		}
	}

	void Update () {
		// Re-read every frame so the three level fields follow purchases and resets.
		GetUpgradeStats ();


		//do parts checkout regularly if not tuning
		if (!gameManagerSingleton.Instance.garageTuning) {
			// In customize mode the bike script owns the part state, prices and currency, so the
			// UI is refreshed from it each frame.
			GetMotoStatScriptValues ();
		} 
	}

	public void GetMotoStatScriptValues () {
		currency = MotoStatsScript.currency;
		upgradeCategoryText.text = MotoStatsScript.selectedCategoryString;
		upgradeStageText.text = MotoStatsScript.partStockOrNot;
		upgradeCostValueText.text = MotoStatsScript.partCostString; 
		upgradeButton.gameObject.SetActive (MotoStatsScript.canBuy);
		// Outside tuning the bike script decides whether the upgrade label shows and what colour
		// the cost is; in tuning the label is hidden.
		if (!gameManagerSingleton.Instance.garageTuning) {
			upgradeUpgrade.enabled = MotoStatsScript.canBuy;
			upgradeCostValueText.color = MotoStatsScript.partCostColor;
		} else {
			upgradeUpgrade.enabled = false;
		}
		selectButton.gameObject.SetActive (MotoStatsScript.canSelect);
		partDescription.text = MotoStatsScript.partDescription;
		// The arrows are disabled at the first and last part so browsing cannot go past either
		// end.
		leftArrowButton.interactable = !MotoStatsScript.firstCustomPart;
		rightArrowButton.interactable = !MotoStatsScript.lastCustomPart; 
	}

	public void CategorySelectEngine () {
		selectedCategory = "Engine";
		upgradeCategoryText.text = "ENGINE";
		selectedCategoryKey = motoSpeedUpgradeKey;
		CategoryText ();
	}


	public void CategorySelectHandling () {
		selectedCategory = "Handling";
		upgradeCategoryText.text = "HANDLING";
		selectedCategoryKey = motoHandlingUpgradeKey;
		CategoryText ();
	}

	public void categorySelectBrakes () {
		selectedCategory = "Brakes";
		upgradeCategoryText.text = "BRAKES";
		selectedCategoryKey = motoBrakesUpgradeKey;
		CategoryText ();
	}

	/// <summary>
	/// Selecting the camera that is already active does nothing, so repeated clicks do not switch
	/// it off.
	/// </summary>
	void CameraSelect (GameObject newCamera) {//switches cameras
		if (newCamera != activeCamera) {
			activeCamera.SetActive (false);
			activeCamera = newCamera;
			activeCamera.SetActive (true);
		}
	}

	public void CameraToggle () {
		if (activeCamera != customizeCamera) {//caches current camera and switches back when other cameras are defined
			cachedCamera = activeCamera;
			CameraSelect (customizeCamera);
		} else {
			CameraSelect (cachedCamera);
		}
	}

	public void NextCustomPart () {
		// SendMessage calls the method of that name on every component of the bike object.
		motoSpawnerBike.SendMessage ("NextCustomPart");
	}

	public void PreviousCustomPart () {
		motoSpawnerBike.SendMessage ("PreviousCustomPart");
	}

	public void BuySelectedPart () {
		motoSpawnerBike.SendMessage ("BuySelectedPart");
	}

	public void SelectSelectedPart () {
		motoSpawnerBike.SendMessage ("SelectSelectedPart");
	}

	public void CustomizeSelectHandleBars () {
		EnableCustomizeArrows ();
		CameraSelect (handlebarCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectHandleBars");
	}

	public void CustomizeSelectMirrors () {
		EnableCustomizeArrows ();
		CameraSelect (mirrorCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectMirrors");
	}

	public void CustomizeSelectFrontLights () {
		EnableCustomizeArrows ();
		CameraSelect (headLampCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectFrontLights");
	}

	public void CustomizeSelectInstruments () {
		EnableCustomizeArrows ();
		CameraSelect (instrumentCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectInstruments");
	}

	public void CustomizeSelectExhaust () {
		EnableCustomizeArrows ();
		// Bikes with the exhaust on the left are viewed from the left-side camera.
		if (MotoStatsScript.leftSideExhaust == true) {
			CameraSelect (exhaustLeftCamera);
		} else {
			CameraSelect (exhaustCamera);
		}
		
		motoSpawnerBike.SendMessage ("CustomizeSelectExhaust");
	}

	public void CustomizeSelectFrontFender () {
		EnableCustomizeArrows ();
		CameraSelect (frontViewCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectFrontFender");
	}

	public void CustomizeSelectRearFender () {
		EnableCustomizeArrows ();
		CameraSelect (rearViewCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectRearFender");
	}

	public void CustomizeSelectSideCovers () {
		EnableCustomizeArrows ();
		CameraSelect (sidePanelCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectSideCovers");
	}

	public void CustomizeSelectSeat () {
		EnableCustomizeArrows ();
		CameraSelect (seatCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectSeat");
	}

	public void CustomizeSelectTank () {
		EnableCustomizeArrows ();
		CameraSelect (tankCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectTank");
	}

	public void CustomizeSelectForks () {
		EnableCustomizeArrows ();
		CameraSelect (frontViewCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectForks");
	}

	public void CustomizeSelectRearSuspension () {
		EnableCustomizeArrows ();
		// The side of the rear suspension camera follows the bike's leftSideRearBrake flag.
		if (MotoStatsScript.leftSideRearBrake == true) {
			CameraSelect (swingarmLeftCamera);
		} else {
			CameraSelect (swingarmCamera);
		}

		motoSpawnerBike.SendMessage ("CustomizeSelectRearSuspension");
	}

	public void CustomizeSelectShocks () {
		EnableCustomizeArrows ();
		CameraSelect (rearViewCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectShocks");
	}

	public void CustomizeSelectBrakes () {
		EnableCustomizeArrows ();
		CameraSelect (frontBrakeCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectBrakes");
	}

	public void CustomizeSelectTyres () {
		EnableCustomizeArrows ();
		CameraSelect (tyreCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectTyres");
	}

	public void CustomizeSelectRearBrake () {
		EnableCustomizeArrows ();
		if (MotoStatsScript.leftSideRearBrake == true) {
			CameraSelect (rearLowLeftCamera);
		} else {
			CameraSelect (rearLowCamera);
		}

		motoSpawnerBike.SendMessage ("CustomizeSelectRearBrake");
	}

	public void CustomizeSelectWheels () {
		EnableCustomizeArrows ();
		CameraSelect (lowCenterCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectWheels");
	}

	public void CustomizeSelectIntake () {
		EnableCustomizeArrows ();
		CameraSelect (intakeCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectIntake");
	}

	public void CustomizeSelectMotor () {
		EnableCustomizeArrows ();
		CameraSelect (engineCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectMotor");
	}

	public void CustomizeSelectRearLight () {
		EnableCustomizeArrows ();
		CameraSelect (rearViewCamera);
		motoSpawnerBike.SendMessage ("CustomizeSelectRearLight");
	}

	public void CustomizeSelectNone () {
		DisableCustomizeArrows ();
		CameraSelect (customizeCamera);
		// Checked because this can run before Start has cached the bike.
		if (motoSpawnerBike != null)
			motoSpawnerBike.SendMessage ("CustomizeSelectNone");
		// Clears the stage text because no part is selected.
		upgradeStageText.text = " ";
	}

	private motoStatsScript MotoStatsScript;


	void DisableCustomizeArrows () {
		leftCustomizeArrow.SetActive (false);
		rightCustomizeArrow.SetActive (false);
		cameraToggleIcon.interactable = false;
	}

	void EnableCustomizeArrows () {
		leftCustomizeArrow.SetActive (true);
		rightCustomizeArrow.SetActive (true);
		cameraToggleIcon.interactable = true;
	}

	/// <summary>
	/// Reads the saved level and currency and shows the stage and the price of the next stage. The
	/// price is 250 + motoStatsSum * 3 * (level + 1); for example, a stats sum of 200 at level 2
	/// costs 250 + 200 * 3 * 3 = 2050. The price shows green only when it is strictly below the
	/// currency, so equal funds show red.
	/// </summary>
	void CategoryText () {
		selectedUpgradeLevel = GamePlayerPrefs.GetInt (selectedCategoryKey, 0);
		currency = GamePlayerPrefs.GetInt ("Currency", 0);
		if (selectedUpgradeLevel == 0) {
			upgradeStageText.text = "Stock";
		} else {
			upgradeStageText.text = "Stage " + selectedUpgradeLevel;
		}
		if (selectedUpgradeLevel == maxUpgradeLevel) {
			upgradeCostValueText.text = "Maxed Out";
			upgradeCostValueText.color = Color.white;
			upgradeButton.interactable = false;
			upgradeUpgrade.enabled = false;
		} else {
			selectedUpgradePrice = 250 + motoStatsSum * 3 * (selectedUpgradeLevel + 1) ;
			upgradeCostValueText.text = gameManagerSingleton.Instance.CurrencyToString(selectedUpgradePrice);
			if (selectedUpgradePrice < currency) {
				upgradeCostValueText.color = greenC;
			} else {
				upgradeCostValueText.color = redC;
			}	
			upgradeButton.interactable = true;
			upgradeUpgrade.enabled = true;
		}
	}

	/// <summary>
	/// Adds 10000 to the currency through the game manager.
	/// </summary>
	public void GiveCR () {
		gameManagerSingleton.Instance.CurrencyGive (10000);
	}

	/// <summary>
	/// Deletes every saved pref, including currency and all upgrade levels, then quits;
	/// Application.Quit has no effect in the Editor.
	/// </summary>
	public void ResetGame () {
		GamePlayerPrefs.DeleteAll ();	
		Application.Quit ();
	}

	/// <summary>
	/// Puts the selected category back to Stock, saves, refreshes the levels and texts, and has the
	/// bike re-run MotoPartsCheck so it picks up the new level.
	/// </summary>
	public void ResetSelectedStats () {
		selectedUpgradeLevel = 0;
		GamePlayerPrefs.SetInt (selectedCategoryKey, selectedUpgradeLevel);
		GamePlayerPrefs.Save ();
		GetUpgradeStats ();
		CategoryText ();
		moto.transform.GetChild (0).GetComponent<motoStatsScript> ().SendMessage ("MotoPartsCheck");
	}

	public void UpgradeSelectedCategory () {
		currency = GamePlayerPrefs.GetInt ("Currency", 0);
		// Currency must exceed the price, so funds equal to it are refused. The shortfall message
		// uses price minus currency; for example, a price of 2050 with 2000 cash asks for an extra
		// 50.
		if (currency > selectedUpgradePrice && selectedUpgradeLevel < maxUpgradeLevel) {
			gameManagerSingleton.Instance.CurrencyTake (selectedUpgradePrice);
			selectedUpgradeLevel ++;
			// Saved straight away so the level survives a quit; the bike's MotoPartsCheck below
			// then applies it.
			GamePlayerPrefs.SetInt (selectedCategoryKey, selectedUpgradeLevel);
			GamePlayerPrefs.Save ();
			GetUpgradeStats ();
			CategoryText ();
			moto.transform.GetChild (0).GetComponent<motoStatsScript> ().SendMessage ("MotoPartsCheck");
			gameManagerSingleton.Instance.MenuClick();
		} else {
			gameManagerSingleton.Instance.SingleConfirmEnable ("You need an extra " +(selectedUpgradePrice - currency)+ " cash for this upgrade");
		}
	}

	private IEnumerator Wait () {
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Unset keys read as 0, which is the Stock level.
	/// </summary>
	private void GetUpgradeStats () {
		motoSpeedUpgrade = GamePlayerPrefs.GetInt (motoSpeedUpgradeKey, 0);
		motoHandlingUpgrade = GamePlayerPrefs.GetInt (motoHandlingUpgradeKey, 0);
		motoBrakesUpgrade = GamePlayerPrefs.GetInt (motoBrakesUpgradeKey, 0);
	}
}
