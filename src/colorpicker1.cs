/*
 * Draws a colour-picker texture as an IMGUI button. While the button is held, it samples the
 * texture pixel under the pointer and applies it to the target renderer's shared material.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class colorpicker1 : MonoBehaviour {
    
    public Transform target;
    public Texture2D colorPicker;
    public Color test;
    /// <summary>
    /// The rect is set from screen size when the object wakes and is not updated if the screen
    /// size changes.
    /// </summary>
    Rect colorPanelRect;

    void Awake(){
        colorPanelRect = new Rect(Screen.width * 0.015f, Screen.height * 0.1f, Screen.height * 0.6f, Screen.height * 0.6f);
    }


    void OnGUI(){
        GUI.DrawTexture(colorPanelRect,colorPicker);
        if(GUI.RepeatButton(colorPanelRect,string.Empty)){
            Vector2 touch = Event.current.mousePosition;

            float x = touch.x - colorPanelRect.x;
            float y  = touch.y - colorPanelRect.y;

            int textureX = (int)(x * (colorPicker.width /colorPanelRect.width));
            // GUI y grows downward but texture y grows upward, so y is flipped. For example, with
            // a 600-pixel panel and a 256-pixel texture, a press 150 pixels from the top gives
            // (int)(450 × 256/600) = 192.
            int textureY = (int)((colorPanelRect.height - y) * (colorPicker.height /colorPanelRect.height));

            Color col = colorPicker.GetPixel(textureX,textureY);
            test = col;
            Debug.Log(textureX + "||||||" + textureY + "    " + col);
            target.GetComponent<Renderer>().sharedMaterial.color = col;  
        }
    }
}
