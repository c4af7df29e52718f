/*
 * Makes a camera follow a target and orbit it with the Horizontal2 axis. Each frame the pivot is
 * snapped onto the target. The pivot, the reference position object and the camera itself are
 * turned together by the axis. The camera then eases toward the reference position, and TempRot is
 * aimed at the pivot.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class CameraControl : MonoBehaviour
{
    public float FollowSpeed;
    public float RotationSpeed;

    public GameObject Target;
    public GameObject TempRot;
    public GameObject CameraPivot;
    public GameObject CameraPosition;

    // Start is called before the first frame update
    void Start()
    {
        CameraPivot.transform.position = Target.transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(!Target) return;

        CameraPivot.transform.position = Target.transform.position;
        
        // Axis values between -0.2 and 0.2 are ignored as a dead zone, so small stick drift does
        // not rotate anything.
        if(Input.GetAxis("Horizontal2") > 0.2f || Input.GetAxis("Horizontal2") < -0.2f)
        {
            CameraPivot.transform.Rotate(Vector3.up, Input.GetAxis("Horizontal2") * (RotationSpeed * 100 * Time.deltaTime));
            CameraPosition.transform.Rotate(Vector3.up, Input.GetAxis("Horizontal2") * (RotationSpeed * 100 * Time.deltaTime));
            transform.Rotate(Vector3.up, Input.GetAxis("Horizontal2") * (RotationSpeed * 100 * Time.deltaTime));
        } 
        
        // Lerp covers a fraction FollowSpeed*deltaTime of the remaining gap each frame; for
        // example, FollowSpeed 5 at 0.02 s closes 10% of the distance.
        transform.position = Vector3.Lerp(transform.position, CameraPosition.transform.position, FollowSpeed * Time.deltaTime);
        TempRot.transform.LookAt(CameraPivot.transform);
    }
}
