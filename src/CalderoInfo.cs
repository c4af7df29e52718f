/*
 * Holds an integer set in the Inspector and returns it through getInt.
 */
using UnityEngine;

public class CalderoInfo : MonoBehaviour
{
    public int CalderoInt;

    public int getInt(){
        return CalderoInt;
    }
}
