using UnityEngine;

/// <summary>
/// Shows this object for 1.2 seconds after Awake, then hides it.
/// </summary>
public class Cargando : MonoBehaviour
{
    public float tiempo;
    // Start is called before the first frame update
    void Awake()
    {
        tiempo = 0;
        // The timer only runs while the object is active, so it must be active from the start.
        gameObject.SetActive(true);
    }

    // Update is called once per frame
    void Update()
    {
        tiempo += Time.deltaTime;
        if(tiempo > 1.2f)
        {
            gameObject.SetActive(false);
        } 
            
    }
}
