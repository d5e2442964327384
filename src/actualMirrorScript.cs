using UnityEngine;

public class actualMirrorScript : MonoBehaviour
{
  private MeshRenderer mirror;
  private Material mirrorMaterial;
  public bool shouldActivateMirror = true;

  void Awake()
  {
    //turn off if  showroom  or if part of "randombikes container" game object -> as the random pieces dont have unique paint
    if (transform.root.gameObject.name == "RandomBikes Container" || Application.loadedLevelName == "ShowRoom")
    {
      // Showroom and random bike mirrors always get the blank material.
      shouldActivateMirror = false;
    }


    // Awake decides the flag before OnEnable reads it; mirror must be cached here for OnEnable.
    mirror = gameObject.GetComponent<MeshRenderer>();
    mirrorMaterial = gameObject.GetComponent<MeshRenderer>().material;
  }


  /// <summary>
  /// Material is picked on every enable, so a settings change only shows after the mirror is
  /// re-enabled.
  /// </summary>
  private void OnEnable()
  {
    if (gameManagerSingleton.Instance.workingMirrors && shouldActivateMirror)
    {
      mirror.material = gameManagerSingleton.Instance.mirrorRenderTextureMat;
    }
    else
    {
      mirror.material = gameManagerSingleton.Instance.mirrorBlankMat;
    }
  }
}
