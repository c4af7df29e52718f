/*
 * Stores a flower index, set per instance in the Inspector.
 */
using UnityEngine;

public class Coleccionables : MonoBehaviour
{
    public int numFlor;
}
