using UnityEngine;

/// <summary>
/// The parts canvas of the garage: the list of part categories, or the parts of the chosen
/// category. Category buttons pass the category name of upgraderScript's CustomizeSelect handler.
/// </summary>
public class customizerMenuSelectScript : MonoBehaviour {

	public GameObject categoryList;		// the buttons of the part categories
	public GameObject partBrowser;		// arrows, texts and buttons of the chosen category
	[HideInInspector]public bool mainMenu = true;

	void Start () {
		MainCustomizerSelect ();
	}

	public void CategorySelect (string category) {
		mainMenu = false;
		categoryList.SetActive (false);
		partBrowser.SetActive (true);
		SendMessage ("CustomizeSelect" + category);
	}

	public void MainCustomizerSelect () {
		mainMenu = true;
		categoryList.SetActive (true);
		partBrowser.SetActive (false);
		SendMessage ("CustomizeSelectNone", SendMessageOptions.DontRequireReceiver);
	}
}
