/*
 * Connects the avatar-editing screen to the scene's AvatarScript. Start finds the object tagged
 * "Avatar", copies its first four blend-shape weights into the four body sliders, then opens the
 * clothes panel. The panel methods show one of three panels and switch to the matching camera.
 * Next, Previous and SaveAvatar forward straight to AvatarScript, and ValueChanged turns a slider
 * index into that slider's value before passing both to AvatarScript.ChangeStat.
 */
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;

public class AvatarConfigurator : MonoBehaviour {
    public Slider armSlider;
    public Slider chestSlider;
    public Slider bellySlider;
    public Slider legSlider;
    public AvatarScript avatarScript;

    public GameObject bodyShapePanel;
    public GameObject clothesPanel;
    public GameObject headPanel;

    public GameObject bodyCamera;
    public GameObject headCamera;
    
    // Start is called before the first frame update
    void Start () {
        // FindGameObjectWithTag returns null when no object carries the tag, so a scene without a
        // tagged avatar fails here with a NullReferenceException.
        avatarScript = GameObject.FindGameObjectWithTag ("Avatar").GetComponent<AvatarScript> ();
        // Blend-shape indices 0 to 3 are arm, chest, belly and leg, the same numbers ValueChanged
        // receives as sliderNo.
        armSlider.value = avatarScript.skinnedMeshRenderer.GetBlendShapeWeight (0);
        chestSlider.value = avatarScript.skinnedMeshRenderer.GetBlendShapeWeight (1);
        bellySlider.value = avatarScript.skinnedMeshRenderer.GetBlendShapeWeight (2);
        legSlider.value = avatarScript.skinnedMeshRenderer.GetBlendShapeWeight (3);
        ClothesPanelEnable();
    }
    /// <summary>
    /// Exactly one of the two cameras is active after either camera method runs.
    /// </summary>
    void BodyCameraEnable(){
        bodyCamera.SetActive(true);
        headCamera.SetActive(false);
    }
    void HeadCameraEnable(){
        bodyCamera.SetActive(false);
        headCamera.SetActive(true);        
    }
    /// <summary>
    /// Each panel method turns on its own panel and turns off the other two; only the head panel
    /// uses the head camera.
    /// </summary>
    public void BodyShapeEnable(){
        bodyShapePanel.SetActive(true);
        clothesPanel.SetActive(false);
        headPanel.SetActive(false);
        BodyCameraEnable();

    }
    public void ClothesPanelEnable(){
        bodyShapePanel.SetActive(false);
        clothesPanel.SetActive(true);
        headPanel.SetActive(false);
        BodyCameraEnable();
    }
    public void HeadPanelEnable(){
        bodyShapePanel.SetActive(false);
        clothesPanel.SetActive(false);
        headPanel.SetActive(true);
        HeadCameraEnable();
    }

    public void Next (string item) {
        avatarScript.Next (item);
    }
    public void Previous (string item) {
        avatarScript.Previous (item);
    }

    public void SaveAvatar () {
        avatarScript.SaveAvatarConfiguration();
    }

    public void MainMenu(){
        gameManagerSingleton.Instance.MainMenu();
    }
    /// <summary>
    /// For example, sliderNo 2 reads bellySlider. An index outside 0 to 3 still calls ChangeStat,
    /// with that index and a value of 0.
    /// </summary>
    public void ValueChanged (int sliderNo) {
        float value = 0;
        if (sliderNo == 0) {
            value = armSlider.value;
        } else if (sliderNo == 1) {
            value = chestSlider.value;
        } else if (sliderNo == 2) {
            value = bellySlider.value;
        } else if (sliderNo == 3) {
            value = legSlider.value;
        }
        avatarScript.ChangeStat(sliderNo,value);
    }
}
