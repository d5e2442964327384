/*
 * Spawns one motorcycle prefab as a child of this object and manages the paint colors of its four
 * parts. On Awake, ChangeMotorcycle picks the prefab from the game manager's lists, sets it up
 * through its motoStatsScript, finds its four color cubes and calls LoadColors to apply saved,
 * original or random colors. In the PaintShop scene, Update prices each part whose live cube color
 * differs from its stored color, every frame, and copies the cube colors into UI images. Confirm
 * either charges that price and stores the cube colors, or offers more cash if the player cannot
 * pay. Cancel puts the stored colors back. After a successful Confirm and after Cancel, the colors
 * are saved to GamePlayerPrefs and the screen fades to the ShowRoom scene.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class MotoSpawner : MonoBehaviour
{

    /// <summary>
    /// Player-prefs key that holds the index into motorcycleList; when the key is missing, index 0
    /// is used.
    /// </summary>
    private string selectedMotorcycleKey = "SelectedMotorcycle";
    public bool instantiated = true;
    public bool randomMotorcycle;
    public bool randomColorsButStock;
    private bool isShuttingDown;
    public int selectedMotorcycle;
    public string selectedmotorcycleName = "TestMotoName";

    /// <summary>
    /// Stored colors of the four parts: main, secondary, detail and frame. SaveColors writes these,
    /// and Update compares the live cube colors against them.
    /// </summary>
    public Color mainCol;
    public Color secCol;
    public Color detCol;
    public Color frmCol;

    /// <summary>
    /// Set to children 0 to 3 of the spawned motorcycle's third child. Their sharedMaterial colors
    /// are the live paint that is shown and edited.
    /// </summary>
    public GameObject mainCube;
    public GameObject secCube;
    public GameObject detCube;
    public GameObject frmCube;
    public GameObject go;
    public GameObject goToo;

    public float testFloat;

    public int[] motoPartsCopy;

    private motoStatsScript MotoStatsScript;
    public GameObject PadlockContainer;

    [Tooltip("This is for the mainCol in the paintjob section.")]
    public int mainColPrice = 300;

    [Tooltip("This is for the secCol in the paintjob section.")]
    public int secColPrice = 200;

    [Tooltip("This is for the detCol in the paintjob section.")]
    public int detColPrice = 100;

    [Tooltip("This is for the frmCol in the paintjob section.")]
    public int frmColPrice = 500;

    /// <summary>
    /// Sum of the prices of the changed parts, recomputed every frame in the PaintShop. Zero means
    /// no cube differs from its stored color.
    /// </summary>
    [HideInInspector]
    public int paintjobPrice;
    /// <summary>
    /// Each flag is 1 when that part's cube color differs from its stored color, else 0, so it can
    /// be multiplied straight into the price.
    /// </summary>
    private int mainColChanged;
    private int secColChanged;
    private int detColChanged;
    private int frmColChanged;

    public Text paintjobPriceText;
    public Image mCol;
    public Image sCol;
    public Image dCol;
    public Image fCol;

    /// <summary>
    /// Working copies of the cube colors with alpha forced to 1 before they reach the UI swatches,
    /// so a translucent material still shows as a solid swatch.
    /// </summary>
    private Color inMCol;
    private Color inSCol;
    private Color inDCol;
    private Color inFCol;

    colorpicker2 colorPickerScript;

    void Awake()
    {
        // Delivery missions force random colors on the stock bike. This flag must be set before
        // ChangeMotorcycle runs, because LoadColors reads it.
        if (gameManagerSingleton.Instance.gameLevel && gameManagerSingleton.Instance.gameMode == "Mission" && gameManagerSingleton.Instance.missionType == "Delivery")
        {
            randomColorsButStock = true;
        }

        // The color picker is only looked up in the PaintShop; elsewhere the field stays null,
        // which Update checks for.
        if (Application.loadedLevelName == "PaintShop")
            colorPickerScript = GameObject.Find("colorpickercontainer").GetComponent<colorpicker2>();
        ChangeMotorcycle();
    }

    void Update()
    {
        if (Application.loadedLevelName == "PaintShop")
        {
            // Color inequality compares all four channels, alpha included.
            if(mainCol != mainCube.GetComponent<Renderer>().sharedMaterial.color)
            {
                mainColChanged = 1;
            }
            else
            {
                mainColChanged = 0;
            }

            if (secCol != secCube.GetComponent<Renderer>().sharedMaterial.color)
            {
                secColChanged = 1;
            }
            else
            {
                secColChanged = 0;
            }

            if (detCol != detCube.GetComponent<Renderer>().sharedMaterial.color)
            {
                detColChanged = 1;
            }
            else
            {
                detColChanged = 0;
            }

            if (frmCol != frmCube.GetComponent<Renderer>().sharedMaterial.color)
            {
                frmColChanged = 1;
            }
            else
            {
                frmColChanged = 0;
            }

            // Example: if only the main and frame colors changed, the price is 300*1 + 200*0 +
            // 100*0 + 500*1 = 800.
            paintjobPrice = (mainColPrice * mainColChanged) + (secColPrice * secColChanged) + (detColPrice * detColChanged) + (frmColPrice * frmColChanged);
            paintjobPriceText.text = "Cost: "+ gameManagerSingleton.Instance.CurrencyToStringNoText(paintjobPrice);

            if(colorPickerScript != null)
            {
                // The reset button text looks selected only when there is something to reset,
                // matching CallResetColors, which acts only on a nonzero price.
                if(paintjobPrice != 0)
                {
                    colorPickerScript.resetButtonText.color = colorPickerScript.presetSelectedColor;
                }
                else
                {
                    colorPickerScript.resetButtonText.color = colorPickerScript.presetUnselectedColor;
                }
            }

            inMCol = mainCube.GetComponent<Renderer>().sharedMaterial.color;
            inMCol.a = 1f;
            mCol.color = inMCol;

            inSCol = secCube.GetComponent<Renderer>().sharedMaterial.color;
            inSCol.a = 1f;
            sCol.color = inSCol;

            inDCol = detCube.GetComponent<Renderer>().sharedMaterial.color;
            inDCol.a = 1f;
            dCol.color = inDCol;

            inFCol = frmCube.GetComponent<Renderer>().sharedMaterial.color;
            inFCol.a = 1f;
            fCol.color = inFCol;            
        }
    }

    void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    private void ChangeMotorcycle()
    {
        //destroying the current child of the spawn point gameobject
        foreach (Transform child in transform)
            Destroy(child.gameObject);

        // The "other" list bypasses all the selection below. Otherwise the saved index is used
        // unless random or mission mode picks one, and Delivery missions then override either
        // choice with missionBike. Destroy runs at the end of the frame, so the old child still
        // exists while the new one is spawned.
        if(!gameManagerSingleton.Instance.otherMotorcycleSelect){
            if (randomMotorcycle == false && gameManagerSingleton.Instance.missionMotorcycle == false)
            {
                if (!GamePlayerPrefs.HasKey(selectedMotorcycleKey))
                    selectedMotorcycle = 0;
                else
                    selectedMotorcycle = GamePlayerPrefs.GetInt(selectedMotorcycleKey, 0);
            } else
            {
                // Integer Random.Range excludes its upper bound, so the random index stays inside
                // motorcycleList.
                selectedMotorcycle = UnityEngine.Random.Range(0, gameManagerSingleton.Instance.motorcycleList.Length);
            }

            if (gameManagerSingleton.Instance.gameLevel && gameManagerSingleton.Instance.gameMode == "Mission" && gameManagerSingleton.Instance.missionType == "Delivery")
            {
                selectedMotorcycle = gameManagerSingleton.Instance.missionBike;
            }

            instantiated = true;
            // selectedMotorcycle must be a valid index into motorcycleList at this point.
            go = Instantiate(gameManagerSingleton.Instance.motorcycleList[selectedMotorcycle], transform.position, transform.rotation);
        }else{
            instantiated = true;
            go = Instantiate(gameManagerSingleton.Instance.otherMotorcycleList[gameManagerSingleton.Instance.otherMotorcycle], transform.position, transform.rotation);
        }

        //making the chosen motorcycle a child of the spawn point gameobject
        go.transform.localScale = new Vector3(1,1,1);
        go.transform.parent = transform;

        //getting the reference to the motostatsscript
        MotoStatsScript = go.GetComponent<motoStatsScript>();
        // These flags are copied onto the bike's stats script before the bike is activated and
        // before the parts calls that follow.
        MotoStatsScript.randomMotorcycle = randomMotorcycle;
        MotoStatsScript.randomColorsButStock = randomColorsButStock;

        go.SetActive(true);

        //allParts deactivator
        MotoStatsScript.AllPartsDeactivator();

        //applying changes to the motorcycle due stats
        MotoStatsScript.MotoPartsCheck();

        // A nonzero initial Z rotation tilts the bike in every scene except MainMenu. In a game
        // level, the second child of this object's parent is also moved by the bike's
        // seatPosition, which Translate applies in that child's local space.
        float initialZ = MotoStatsScript.initialZRotation;
        if (initialZ != 0 && Application.loadedLevelName != "MainMenu")
        {
            go.transform.Rotate(Vector3.forward, initialZ);
            if (gameManagerSingleton.Instance.gameLevel)
            {
                Transform spawnRotatorPivot = transform.parent.transform.GetChild(1).transform;
                spawnRotatorPivot.Translate(MotoStatsScript.seatPosition);
            }
        }

        //getting the original name of the motorcycle
        selectedmotorcycleName = go.name;

        //getting the reference to the parentCubes, this is for the colors of the motorcycle       
        Transform cubeHolder = go.transform.GetChild(2).transform;
        mainCube = cubeHolder.GetChild(0).gameObject;
        secCube = cubeHolder.GetChild(1).gameObject;
        detCube = cubeHolder.GetChild(2).gameObject;
        frmCube = cubeHolder.GetChild(3).gameObject;

        // LoadColors depends on the cube references and MotoStatsScript set above. It also uses
        // the name read from the spawned object, which Unity gives a "(Clone)" suffix, so saved
        // color keys carry that suffix too.
        LoadColors();
        // SendMessage calls these methods by name on the spawned object's components, after the
        // colors are applied.
        go.SendMessage("PartsDestructor");
        go.SendMessage("MirrorSetup");
    }

    //executing the buy function in the motostatsscript
    public void BuyMotorcycle()
    {
        // Both methods forward to the stats script of the bike spawned in Awake.
        MotoStatsScript.BuyMotorcycle();
    }

    //executing the sell function in the motostatsscript
    public void SellMotorcycle()
    {
        MotoStatsScript.SellMotorcycle();
    }

    public void CallResetColors()
    {
        if(paintjobPrice != 0)
        {
            // The second argument names the action for the confirm screen. No prompt appears when
            // no part differs.
            gameManagerSingleton.Instance.DualConfirmScreenEnable("Do you want to reset the current color changes?", "ConfirmResetColors");
        }
    }

    public void CallConfirmPaint()
    {
        // A free paintjob skips the prompt and goes straight to Confirm.
        if (paintjobPrice == 0)
        {
            Confirm();
        } else
        {
            string priceString = gameManagerSingleton.Instance.CurrencyToString(paintjobPrice);
            gameManagerSingleton.Instance.DualConfirmScreenEnable("Do you want to apply the current paintjob for " + priceString + "?", "ConfirmPaintMotorcycle");
        }
    }

    public void Confirm()
    {
        // Cash is read from the "Currency" pref. Example: a price of 800 with 500 cash fails, and
        // the prompt shows the 300 shortfall. With 800 cash the price is charged.
        int playerCash = GamePlayerPrefs.GetInt("Currency", 0);
        if (paintjobPrice <= playerCash)
        {
            gameManagerSingleton.Instance.CurrencyTake(paintjobPrice);
            // The edited cube colors become the stored colors, so after this Update finds no
            // difference and the price drops to 0.
            mainCol = mainCube.GetComponent<Renderer>().sharedMaterial.color;
            secCol = secCube.GetComponent<Renderer>().sharedMaterial.color;
            detCol = detCube.GetComponent<Renderer>().sharedMaterial.color;
            frmCol = frmCube.GetComponent<Renderer>().sharedMaterial.color;
            SaveColors();
            StartCoroutine(WaitAndLoad("ShowRoom"));
        }
        else
        {
            string priceString = gameManagerSingleton.Instance.CurrencyToString(paintjobPrice - playerCash);
            gameManagerSingleton.Instance.DualConfirmScreenEnable("You need an extra "+priceString+" to apply this color combination. \n \n Do you want to buy some cash now?", "currencyScreenEnable");
        }
    }

    public void Cancel()
    {
        // Writing the stored colors back to the shared materials undoes any edits; saving
        // afterwards rewrites the same values.
        mainCube.GetComponent<Renderer>().sharedMaterial.color = mainCol;
        secCube.GetComponent<Renderer>().sharedMaterial.color = secCol;
        detCube.GetComponent<Renderer>().sharedMaterial.color = detCol;
        frmCube.GetComponent<Renderer>().sharedMaterial.color = frmCol;
        SaveColors();
        StartCoroutine(WaitAndLoad("ShowRoom"));
    }

    IEnumerator WaitAndLoad(string level)
    {
        //Fade Out;
        float fadeTime = GameObject.Find("FPSandFadeContainer").GetComponent<fadeScript>().BeginFade(1);
        // BeginFade returns the fade length, and the extra half second lets the fade finish before
        // the scene changes.
        yield return new WaitForSeconds(fadeTime + 0.5f);
        SceneManager.LoadScene(level);
    }

    //load colors from player prefs
    public void LoadColors()
    {
        // Saved or original colors apply only to a bike that is neither random nor randomly
        // painted.
        if (!randomMotorcycle && !randomColorsButStock)
        {
            //check if this key exists in the player prefs
            if (GamePlayerPrefs.HasKey(selectedmotorcycleName + "FrmColorR"))
            {
                //getting the last set color data for the main color of the motorcycle
                mainCol.r = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "MainColorR", 0f);
                // SaveColors stores only r, g and b, so alpha is not restored and keeps whatever
                // value the field already had.
                mainCol.g = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "MainColorG", 0f);
                mainCol.b = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "MainColorB", 0f);

                secCol.r = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "SecColorR", 0f);
                secCol.g = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "SecColorG", 0f);
                secCol.b = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "SecColorB", 0f);

                detCol.r = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "DetColorR", 0f);
                detCol.g = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "DetColorG", 0f);
                detCol.b = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "DetColorB", 0f);

                frmCol.r = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "FrmColorR", 0f);
                frmCol.g = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "FrmColorG", 0f);
                frmCol.b = GamePlayerPrefs.GetFloat(selectedmotorcycleName + "FrmColorB", 0f);
            }
            else
            {
                // When nothing is saved, the bike's original colors from its stats script are
                // used.
                mainCol = MotoStatsScript.motoOriginalMainColor;
                secCol = MotoStatsScript.motoOriginalSecColor;
                detCol = MotoStatsScript.motoOriginalDetailColor;
                frmCol = MotoStatsScript.motoOriginalFrameColor;
            }

            // Writing to sharedMaterial changes the material itself, so every renderer sharing it
            // shows the new color.
            mainCube.GetComponent<Renderer>().sharedMaterial.color = mainCol;
            secCube.GetComponent<Renderer>().sharedMaterial.color = secCol;
            detCube.GetComponent<Renderer>().sharedMaterial.color = detCol;
            frmCube.GetComponent<Renderer>().sharedMaterial.color = frmCol;
        }

        if (randomColorsButStock)
        {
            // Outside a game level, material gives each renderer its own copy, so the random color
            // stays on this bike, and the fields then read it back. In a game level, the random
            // colors are written to the shared materials instead.
            if(!gameManagerSingleton.Instance.gameLevel){
                mainCube.GetComponent<Renderer>().material.color = GetRandomHSV();
                secCube.GetComponent<Renderer>().material.color = GetRandomHSV();
                detCube.GetComponent<Renderer>().material.color = GetRandomHSV();
                frmCube.GetComponent<Renderer>().material.color = GetRandomHSV();

                mainCol = mainCube.GetComponent<Renderer>().material.color;
                secCol = secCube.GetComponent<Renderer>().material.color;
                detCol = detCube.GetComponent<Renderer>().material.color;
                frmCol = frmCube.GetComponent<Renderer>().material.color;
            }else{
                mainCol = GetRandomHSV();
                secCol = GetRandomHSV();
                detCol = GetRandomHSV();
                frmCol = GetRandomHSV();

                mainCube.GetComponent<Renderer>().sharedMaterial.color = mainCol;
                secCube.GetComponent<Renderer>().sharedMaterial.color = secCol;
                detCube.GetComponent<Renderer>().sharedMaterial.color = detCol;
                frmCube.GetComponent<Renderer>().sharedMaterial.color = frmCol;
            }
        }
    }

    Color GetRandomHSV()
    {
        // The first argument is uniform in 0 to 1, the second in 0.2 to 0.8 and the third in 0.3
        // to 0.7. ToColor then converts the result to a Color.
        var tmpColor = new HSBColor(UnityEngine.Random.value, 0.2f + UnityEngine.Random.value * 0.6f, 0.3f + UnityEngine.Random.value * 0.4f);
        return tmpColor.ToColor();
    }

    //saving colors in player prefs
    public void SaveColors()
    {
        // Each key is the motorcycle name plus part and channel, e.g. name + "MainColorR".
        // LoadColors takes the presence of the FrmColorR key as the sign that saved colors exist.
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "MainColorR", mainCol.r);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "MainColorG", mainCol.g);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "MainColorB", mainCol.b);

        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "SecColorR", secCol.r);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "SecColorG", secCol.g);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "SecColorB", secCol.b);

        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "DetColorR", detCol.r);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "DetColorG", detCol.g);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "DetColorB", detCol.b);

        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "FrmColorR", frmCol.r);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "FrmColorG", frmCol.g);
        GamePlayerPrefs.SetFloat(selectedmotorcycleName + "FrmColorB", frmCol.b);

        GamePlayerPrefs.Save();
    }
}
