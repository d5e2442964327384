/*
 * Animates an Image by cycling through padlockSprite, starting from a random frame chosen in
 * Awake. While enabled it shows the next sprite every 0.2 s and wraps back to the first after the
 * last.
 */
using UnityEngine;
using UnityEngine.UI;

public class animatedPadlockScript : MonoBehaviour
{
    public Sprite[] padlockSprite;
    public int currentFrame;
    private Image myImage;
    private void Awake() {
        myImage = GetComponent<Image>();
        currentFrame = Random.Range(0,padlockSprite.Length);
    }
    void OnEnable()
    {
        // Advances every 0.2 s while enabled; OnDisable stops it.
        InvokeRepeating("NextFrame",0.0f,0.2f);
    }
    void OnDisable() 
    {
        CancelInvoke();
    }

    void NextFrame()
    {
        currentFrame++;
        if (currentFrame>padlockSprite.Length-1)
        {
            currentFrame = 0;
        }
        myImage.sprite = padlockSprite[currentFrame];
    }
}
