/*
 * Opens a door by hiding the puerta object and closes it by showing it again.
 */
using UnityEngine;

public class PuertaController : MonoBehaviour
{
    public GameObject puerta;

    void Update()
    {
        
    }

    public void AbrirPuerta()
    {
        puerta.SetActive(false);
    }

    public void CerrarPuerta()
    {
        puerta.SetActive(true);
    }
}
