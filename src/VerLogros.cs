/*
 * Colors each child sprite by the matching GameManager achievement flag, white when set and black
 * otherwise; child order must match the flag array, with at least as many children as flags.
 */
using UnityEngine;

public class VerLogros : MonoBehaviour
{
    void Start()
    {
        for(int i = 0; i < GameManager.Instance.GetLogros().Length; i++)
        {
            if(GameManager.Instance.GetLogros()[i])
            {
                gameObject.transform.GetChild(i).GetComponent<SpriteRenderer>().color = Color.white;
            } else
            {
                gameObject.transform.GetChild(i).GetComponent<SpriteRenderer>().color = Color.black;
            }
        }
    }
}
