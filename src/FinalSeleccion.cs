/*
 * Enables one of the first two child objects depending on GameManager.GetFinal: child 0 when that
 * flag is true, which happens when fewer than 16 enemies were killed by the final zone, and child
 * 1 otherwise.
 */
using UnityEngine;

public class FinalSeleccion : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(GameManager.Instance.GetFinal()){
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
            gameObject.transform.GetChild(1).gameObject.SetActive(false);
        }else{
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
            gameObject.transform.GetChild(1).gameObject.SetActive(true);
        }
    }
}
