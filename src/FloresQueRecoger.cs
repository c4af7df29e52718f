using UnityEngine;

/// <summary>
/// Hides the parent of an already collected flower so it does not reappear after a reload.
/// </summary>
public class FloresQueRecoger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Requires a Coleccionables on the same object; its numFlor must be within 0 to 7.
        if(GameManager.Instance.GetFloresPorRecoger(GetComponent<Coleccionables>().numFlor) == false)
        {
            gameObject.transform.parent.gameObject.SetActive(false);
        }
    }

}
