using UnityEngine;

/// <summary>
/// The red fade after a crash: enabled for the fade out, it fades the next level in and then
/// switches itself off again.
/// </summary>
public class FadeScriptRed : fadeScript {

	protected override void Update () {
		base.Update ();
		if (fadeDir < 0 && alpha == 0f) {
			enabled = false;
		}
	}
}
