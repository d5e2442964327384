using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The paint shop's colour picker: a tap on the picker texture paints the target part's cube,
/// as colorpicker1 does. The target is chosen with the SetTarget messages; preset slots keep
/// favourite colours (gameManagerSingleton.presetMotorcycleColor).
/// </summary>
public class colorpicker2 : MonoBehaviour {

	public Texture2D colorPicker;
	public Text resetButtonText;
	public Color presetSelectedColor, presetUnselectedColor;
	public Image[] presetSlots;		// show the preset colours, the selected slot framed
	public Image[] presetFrames;
	public GameObject presetPanel;
	[HideInInspector]public Transform target;
	[HideInInspector]public int selectedPreset;
	private MotoSpawner spawner;	// holds the spawned bike's colour cubes
	Rect colorPanelRect = new Rect(Screen.width * 0.015f, Screen.height * 0.1f, Screen.height * 0.6f, Screen.height * 0.6f);

	void Start () {
		spawner = GameObject.Find ("motoSpawner").GetComponent<MotoSpawner> ();
		SetTargetMainCol ();
		ShowPresets ();
	}

	void OnGUI () {
		GUI.DrawTexture (colorPanelRect, colorPicker);
		if (GUI.RepeatButton (colorPanelRect, string.Empty)) {
			Vector2 touch = Event.current.mousePosition;
			float x = touch.x - colorPanelRect.x;
			float y = touch.y - colorPanelRect.y;
			// GUI y runs downward but texture y runs upward.
			int textureX = (int)(x * (colorPicker.width / colorPanelRect.width));
			int textureY = (int)((colorPanelRect.height - y) * (colorPicker.height / colorPanelRect.height));
			target.GetComponent<Renderer> ().sharedMaterial.color = colorPicker.GetPixel (textureX, textureY);
		}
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
