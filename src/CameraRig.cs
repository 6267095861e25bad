using UnityEngine;

/// <summary>
/// Orbit camera on the main camera: mouse X turns it around the target, mouse Y tilts it, and it
/// closes in when a solid collider stands between the target and the camera.
/// </summary>
public class CameraRig : MonoBehaviour
{
    public Transform target;
    public float maxDistance;

    // Tilt in degrees; negative looks up from below the target.
    public float rotationXAxis;
    public float distance;
    private float rotationYAxis;

    void Update()
    {
        rotationYAxis += Input.GetAxis("Mouse X");
        rotationXAxis = Mathf.Clamp(rotationXAxis - Input.GetAxis("Mouse Y"), -89, 89);
    }

    // Placed after every update so it follows where the target ended up.
    void LateUpdate()
    {
        Quaternion rotation = Quaternion.Euler(rotationXAxis, rotationYAxis, 0);
        Vector3 back = rotation * -Vector3.forward;
        distance = maxDistance;
        RaycastHit hit;
        if (Physics.Linecast(target.position, target.position + back * maxDistance, out hit))
        {
            distance = hit.distance;
        }
        transform.rotation = rotation;
        transform.position = target.position + back * distance;
    }
}
