using UnityEngine;

/// <summary>
/// Lifts the target above CenterPosition as the rig tilts toward -89 and closes in: at -89,
/// distance 0 gives 24 units, distance 31 gives 6.
/// </summary>
public class UpdateCameraTarget : MonoBehaviour
{
    CameraRig rig;
    Transform center;
    // Start is called before the first frame update
    void Start()
    {
        center = this.transform.parent.Find("CenterPosition");
        rig = Camera.main.GetComponent<CameraRig>();
    }

    // Update is called once per frame
    void Update()
    {
        //-89 is refernce point to start raising
        
 
        transform.position = center.position + Vector3.up *
            Mathf.Clamp01(-rig.rotationXAxis/89) * 6f * (Mathf.Log10(Mathf.Clamp(((31f-rig.distance)/31f), 0.001f, 2))+4);
    }
}
