using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The paint shop's colour picker: a tap on the picker texture paints the target part's cube
/// (colorpicker1's picking). The target is chosen with the SetTarget messages; preset slots keep
/// favourite colours (gameManagerSingleton.presetMotorcycleColor).
/// </summary>
public class colorpicker2 : colorpicker1 {

	public Text resetButtonText;
	public Color presetSelectedColor, presetUnselectedColor;
	public Image[] presetSlots;		// show the preset colours, the selected slot framed
	public Image[] presetFrames;
	public GameObject presetPanel;
	[HideInInspector]public int selectedPreset;
	private MotoSpawner spawner;	// holds the spawned bike's colour cubes

	void Start () {
		spawner = GameObject.Find ("motoSpawner").GetComponent<MotoSpawner> ();
		SetTargetMainCol ();
		ShowPresets ();
	}

	void SetTargetMainCol () { target = spawner.mainCube.transform; }
	void SetTargetSecCol () { target = spawner.secCube.transform; }
	void SetTargetDetCol () { target = spawner.detCube.transform; }
	void SetTargetFrmCol () { target = spawner.frmCube.transform; }

	/// <summary>The part buttons (Main, Secondary, Detail, Frame) and the preset buttons ask first.</summary>
	public void ChoosePart (string part) {
		gameManagerSingleton.Instance.DualConfirmScreenEnable ("Paint the " + part.ToLower () + " colour?", "ConfirmPaintAs" + part);
	}

	public void SavePreset () {
		gameManagerSingleton.Instance.DualConfirmScreenEnable ("Save this colour in the preset?", "ConfirmSavePresetColor");
	}

	public void LoadPreset () {
		gameManagerSingleton.Instance.DualConfirmScreenEnable ("Paint the preset colour?", "ConfirmLoadPresetColor");
	}

	public void SelectPreset (int index) {
		selectedPreset = index;
		presetPanel.SetActive (true);
		ShowPresets ();
	}

	public void PresetPanelClose () {
		presetPanel.SetActive (false);
	}

	void SaveSelectedPresetColor () {
		gameManagerSingleton.Instance.presetMotorcycleColor [selectedPreset] = target.GetComponent<Renderer> ().sharedMaterial.color;
		gameManagerSingleton.Instance.SavePresetMotoColors ();
		ShowPresets ();
	}

	void LoadSelectedPresetColor () {
		target.GetComponent<Renderer> ().sharedMaterial.color = gameManagerSingleton.Instance.presetMotorcycleColor [selectedPreset];
	}

	void ShowPresets () {
		for (int i = 0; i < presetSlots.Length; i++) {
			presetSlots [i].color = gameManagerSingleton.Instance.presetMotorcycleColor [i];
			presetFrames [i].color = i == selectedPreset ? presetSelectedColor : presetUnselectedColor;
		}
	}
}
