/*
 * Short-lived fire projectile: its parent object is destroyed after two seconds, and any Enemigo
 * it touches loses its parent object and is counted by GameManager.
 */
using UnityEngine;

public class PocionFuego : MonoBehaviour
{
    float tiempoVida = 2;
    void Update()
    {
        tiempoVida -= Time.deltaTime;
        if(tiempoVida < 0)
        {
            Destroy(transform.parent.gameObject);
        }
    }

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Enemigo") 
        {
            Destroy(other.transform.parent.gameObject);
            GameManager.Instance.SetEnemigosZona();
        }
    }
}
