/*
 * Bobs this object up and down between heights 2.5 and 3.5 at 0.65 units per second while copying
 * the camera's rotation, so it faces the same way as the camera.
 */
using UnityEngine;

public class CanvasControlller : MonoBehaviour
{
    public GameObject CameraPlayer;
    private float subida = 0.65f;
    private float min = 2.5f;
    private float max = 3.5f;
    /// <summary>
    /// Direction sign: 1 rises and -1 falls, and it flips only once a limit is reached or passed.
    /// </summary>
    private int subiendo = 1;

    // Update is called once per frame
    void Update()
    {   
        if(transform.position.y >= max)
        {
            subiendo = -1;
        }
        else if(transform.position.y <= min)
        {
            subiendo = 1;
        }
        transform.rotation = CameraPlayer.transform.rotation;
        transform.position = new Vector3(transform.position.x, transform.position.y + (subida * Time.deltaTime * subiendo),transform.position.z);
    }
}
