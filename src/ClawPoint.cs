using UnityEngine;

public class ClawPoint : MonoBehaviour
{
    public int Cost;

    // Start is called before the first frame update
    void Start()
    {
        RaycastHit hit;
        // The cast starts one unit below the point and follows its down axis; its second child is
        // moved to the ground hit.
        if (Physics.Raycast(transform.position - Vector3.up, -transform.up, out hit))
        {
            transform.GetChild(1).position = hit.point;
        } else
        {
            Debug.Log("A clawshot point found no ground.");
        }
    }

}
