using UnityEngine;

//load the correct test canvas for the garage tuning or customize skate scenes
public class CanvasSwitcherScript : MonoBehaviour {
private Transform switcher;

/// <summary>
/// The first child is used for garage tuning and the second otherwise; this needs at least two
/// children.
/// </summary>
void Awake () {


	switcher = transform;

	if(gameManagerSingleton.Instance.garageTuning)
	{
		switcher.GetChild(0).transform.gameObject.SetActive(true);
		switcher.GetChild(1).transform.gameObject.SetActive(false);
	}
	else
	{
		switcher.GetChild(1).transform.gameObject.SetActive(true);
		switcher.GetChild(0).transform.gameObject.SetActive(false);
	}

}
}
