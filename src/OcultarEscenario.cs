/*
 * Hides this object's mesh while it overlaps a collider tagged Escenario and shows it again when
 * that collider leaves.
 */
using UnityEngine;

public class OcultarEscenario : MonoBehaviour
{
    private MeshRenderer meshRenderer;
    // Start is called before the first frame update
    void Start()
    {
        // The renderer is cached here and toggled by both trigger handlers, so the object needs a
        // MeshRenderer.
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Escenario"){
            meshRenderer.enabled = false;   
        }
    }
    private void OnTriggerExit(Collider other) {
        if(other.tag == "Escenario"){
            meshRenderer.enabled = true;
        }
    }
}
