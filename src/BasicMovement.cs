/*
 * Moves a Rigidbody character by direct position steps along ground-aligned axes that follow the
 * camera. FixedUpdate casts a ray from raycastSource toward groundRaycastTarget and, on a hit,
 * rebuilds currentForward and currentRight on the hit surface's plane. The public movement
 * methods, called from elsewhere, read those cached axes. Jump applies only while the most recent
 * ground cast hit something.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class BasicMovement : MonoBehaviour
{

    // movement variables
    [Range(10, 1500)]
    public float movementSpeed;
    [Range(10, 50)]
    public float turnSpeed;
    [Range(50, 10000)]
    public float jumpStrength;

    private Vector3 currentForward;
    private Vector3 currentRight;

    // raycast variables
    public Transform raycastSource;
    public Transform groundRaycastTarget;
    private float groundRaycastDist;
    private Vector3 groundRaycastDir;

    // camera variables
    public Transform cameraTransform; 

    // controller data
    private bool onGround;

    // components
    private Rigidbody rb;

    // Start is called before the first frame update
    void Start()
    {
        // if raycasts weren't set;
        if ((!raycastSource) || (!groundRaycastTarget))
        {
            // Falling back to this object's own transform gives both points the same position, so
            // the cast length and direction computed below are both zero.
            Debug.LogWarning("Did not have required targets, were they not assigned in the editor?");
            raycastSource = transform;
            groundRaycastTarget = transform;   
        }

        // initialize variables
        currentForward = transform.forward;
        // The cast length and direction are fixed here, so moving either marker transform later
        // does not change the ground cast.
        groundRaycastDist = (groundRaycastTarget.position - raycastSource.position).magnitude;
        groundRaycastDir = (groundRaycastTarget.position - raycastSource.position).normalized;

        // components
        rb = GetComponent<Rigidbody>();

        // Starts grounded so Jump works before the first physics step has run a ground cast.
        onGround = true;
    }


    /// <summary>
    /// Turns a fraction of the way toward currentForward on each call: with turnSpeed 20 and a 0.02
    /// s frame, it covers 40% of the remaining angle.
    /// </summary>
    public void MoveForward()
    {
        rb.MovePosition(transform.position + movementSpeed * Time.deltaTime * currentForward);
        transform.forward = Vector3.Slerp(transform.forward, currentForward, turnSpeed * Time.deltaTime);
    }

    public void MoveBackwards()
    {
        rb.MovePosition(transform.position + movementSpeed * Time.deltaTime * -currentForward);
    }

    /// <summary>
    /// currentRight stays the zero vector until the first ground hit, so strafing does nothing
    /// before then.
    /// </summary>
    public void StrafeLeft()
    {
        rb.MovePosition(transform.position + movementSpeed * Time.deltaTime * currentRight);
    }

    public void StrafeRight()
    {
        rb.MovePosition(transform.position + movementSpeed * Time.deltaTime * -currentRight);
    }

    public void Jump()
    {
        if (onGround)
        {
            rb.AddForce(jumpStrength * Vector3.up);
        }
        
    }

    void FixedUpdate()
    {

        // ground snapping
        RaycastHit hit;

        // Only a hit refreshes the movement axes, so in the air the character keeps the last
        // ground-based directions.
        if (Physics.Raycast(raycastSource.position, groundRaycastDir, out hit, groundRaycastDist))
        {
            currentForward = Vector3.ProjectOnPlane(cameraTransform.forward, hit.normal).normalized;
            // On flat ground with forward (0,0,1), Cross(forward, up) yields (-1,0,0), so this
            // vector points left; StrafeLeft adds it and StrafeRight subtracts it.
            currentRight = Vector3.Cross(currentForward, hit.normal).normalized;

            Debug.DrawRay(hit.point, hit.normal * hit.distance, Color.green);
            Debug.DrawRay(hit.point, currentForward, Color.blue);
            Debug.DrawRay(hit.point, currentRight, Color.red);
            onGround = true;
        }
        else
        {
            onGround = false;
        }
    }
}
