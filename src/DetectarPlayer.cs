/*
 * Trigger volume that forwards player contact to the EnemyController found on this object or a
 * parent.
 */
using UnityEngine;

public class DetectarPlayer : MonoBehaviour
{

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Player"){
            GetComponentInParent<EnemyController>().EnemigoHaVistoPlayer(other.gameObject);
        }
    }

    private void OnTriggerStay(Collider other) {
        // Staying contact also counts objects tagged PlayerOculto, resetting the give-up timer
        // without starting a chase.
        if(other.tag == "Player" || other.tag == "PlayerOculto"){
            GetComponentInParent<EnemyController>().Viendo();
        }
    }
}
