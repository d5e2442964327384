/*
 * Draws a Click Here text area, centered horizontally, 50 pixels from the top.
 */
using UnityEngine;

public class ImmersiveDemoScript : MonoBehaviour {

    public GUISkin guiSkin;

    void OnGUI()
    {
        GUI.TextArea(new Rect(Screen.width/2-100, 50, 200, 30), "Click Here",guiSkin.textArea);
        
    }

}
