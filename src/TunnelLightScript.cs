/*
 * On load, shows child 1 when the game manager reports rain and child 0 otherwise, hiding the
 * other child.
 */
using UnityEngine;

public class TunnelLightScript : MonoBehaviour
{
    void Awake()
    {
        if(gameManagerSingleton.Instance.isRaining){
            transform.GetChild(0).transform.gameObject.SetActive(false);
            transform.GetChild(1).transform.gameObject.SetActive(true);
        }else{
            transform.GetChild(0).transform.gameObject.SetActive(true);
            transform.GetChild(1).transform.gameObject.SetActive(false);
        }
      
    }
}
