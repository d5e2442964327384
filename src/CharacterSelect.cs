using UnityEngine;

//select the character for the creator screen
public class CharacterSelect : MonoBehaviour {
public GameObject[] CharactersAvailable;
[HideInInspector]
public GameObject CharacterSelected;
[HideInInspector]
public int CharacterIndex;

/// <summary>
/// The object survives scene loads, so the chosen character carries from the creator screen into
/// play.
/// </summary>
void Awake()
{
Object.DontDestroyOnLoad(gameObject);
}
}
