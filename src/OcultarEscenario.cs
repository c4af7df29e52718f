using UnityEngine;

/// <summary>
/// Hides this mesh while it overlaps a collider tagged "Escenario" and shows it again on exit.
/// </summary>
public class OcultarEscenario : MonoBehaviour
{
    private MeshRenderer meshCollider;
    // Start is called before the first frame update
    void Start()
    {
        meshCollider = GetComponent<MeshRenderer>();
    }

    private void OnTriggerEnter(Collider other) {
        if(other.tag == "Escenario"){
            meshCollider.enabled = false;   
        }
    }
    private void OnTriggerExit(Collider other) {
        if(other.tag == "Escenario"){
            meshCollider.enabled = true;
        }
    }
}
