/*
 * Drives the player through a CharacterController, with movement relative to the camera, jumps,
 * powered rocket jumps, gliding and a multi-stage claw shot. FixedUpdate ground-casts to build
 * surface-aligned forward and right axes, feeds the animator's Height value and flags short hops
 * onto low, near-flat ledges. Update sends each frame to exactly one handler: charging while the
 * claw is being powered, clawing once on release, and nonClawStuff for normal control unless a
 * claw sequence is running. Energy comes from the SocketController on the main camera's UI. The
 * sequence is claw start, charging, clawing, doTheClaw, doTheReel, doTheSwing, then
 * translateForward.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class CharControlMovement : MonoBehaviour
{
    /// <summary>
    /// Seconds of gliding or charging that use up one unit of energy.
    /// </summary>
    public float EnergyDrainTime;
    // movement variables
    [Range(1,30)]
    public float moveSpeed;
    [Range(1,10)]
    public float turnSpeed;
    [Range(1, 500)]
    public float jumpHeight;
    [Range(1, 10)]
    public float rocketJumpModifier;
    [Range(1, 200)]
    public float gravity;
    [Range(0.01f, 1)]
    public float glideGravResistance;
    [Range(0.1f, 1)]
    public float shortHopModifier;
    [Range(1, 10)]
    public float shortHopSurfaceTolerance;

    /// <summary>
    /// While true, Update skips nonClawStuff, so the claw coroutines alone move the character and
    /// no gravity or input applies.
    /// </summary>
    private bool clawSequence = false;
    /// <summary>
    /// Whenever canClaw is true, ValidClawPoint must be non-null, because nonClawStuff calls
    /// GetComponent on it. This class only ever clears canClaw.
    /// </summary>
    public bool canClaw = false;
    public GameObject ValidClawPoint;

    /// <summary>
    /// When E is pressed, every one of these that is non-null gets its interaction in the same
    /// frame.
    /// </summary>
    public GameObject ClosePowerPylon, CloseNPCEngineer, closeDropOff, closeInteractable; 

    SocketController socketController;

    // raycast variables
    public Transform raycastSource;
    public Transform groundRaycastTarget;
    public Transform shortHopBaseStart;
    public Transform shortHopBaseEnd;
    public Transform shortHopKneeStart;
    public Transform shortHopKneeEnd;
    private Vector3 currentForward;
    private Vector3 currentRight;
    private float groundRaycastDist;
    private Vector3 groundRaycastDir;

    // camera variables
    public Transform cameraTransform;

    // character controller variables
    public CharacterController characterController;
    private Animator animatorController;

    // movement variables
    private Vector3 currentMove;
    /// <summary>
    /// Vertical speed in units per second. It is added to the horizontal move at the end of
    /// nonClawStuff.
    /// </summary>
    private float jumpVelocity;
    /// <summary>
    /// Lower limits on jumpVelocity, applied with Mathf.Max while airborne: -100 normally and -3
    /// while gliding with power.
    /// </summary>
    private float terminalVelocity;
    private float glideTerminalVelocity;
    private bool isGliding;
    private bool isMoving;
    private bool receivedInput;
    private bool isShortHopping;
    /// <summary>
    /// drainTime is the time spent on the current energy unit and resets whenever a unit is taken.
    /// totalEnergyTime stays above zero after any glide or charge time until a landing or a charge
    /// release clears it.
    /// </summary>
    private float drainTime;
    private float totalEnergyTime;

    /// <summary>
    /// Set when the window regains focus, so the click that refocused it does not also trigger a
    /// rocket jump or glide. nonClawStuff clears it at the end of the frame.
    /// </summary>
    private bool justFocused = false;

    private Vector3 clawTarget;
    private bool isCharging;
    private bool isClawing;
    private bool isReeling;
    private bool isSwinging;
    /// <summary>
    /// clawCost is the number of energy units the claw point needs. clawPowerAttempt counts the
    /// units actually taken while charging.
    /// </summary>
    private int clawCost;
    private int clawPowerAttempt;
    private GameObject claw;
    public Transform armTip;

    private int mask;

    // Start is called before the first frame update
    void Start()
    {
        // initialize variables
        justFocused = false;
        canClaw = false;
        clawSequence = false;
        drainTime = 0;
        socketController = Camera.main.transform.Find("UI").Find("EnergyBar").GetComponent<SocketController>();
        characterController = GetComponent<CharacterController>();
        animatorController = GetComponent<Animator>();
        // if raycasts weren't set;
        if ((!raycastSource) || (!groundRaycastTarget))
        {
            Debug.LogWarning("Did not have required targets, were they not assigned in the editor?");
            raycastSource = transform;
            groundRaycastTarget = transform;
        }

        currentForward = transform.forward;
        groundRaycastDist = (groundRaycastTarget.position - raycastSource.position).magnitude;
        groundRaycastDir = (groundRaycastTarget.position - raycastSource.position).normalized;

        currentMove = Vector3.zero;
        jumpVelocity = 0;
        terminalVelocity = -100;
        glideTerminalVelocity = -3f;

        Cursor.lockState = CursorLockMode.Locked;

        isGliding = false;
        isMoving = false;
        receivedInput = false;
        isShortHopping = false;
        totalEnergyTime = 0;


        // 128 is the resting bit of "EnemyHitbox" layer, 256 is the resting bit of the IgnorePlayer layer
        mask = 128;
        // Inverting the combined bits makes every cast below hit all layers except layers 7 and 8.
        mask |= 256;
        mask = ~mask;

        // A horizontal speed of 7.5 gives the animator a Velocity of 0.5. An idle animation is
        // rolled for after each 5 s of standing still.
        animMaxVelocity = 15;
        animIdleMaxTime = 5;
        animIdleTime = animIdleMaxTime;


    }

    void OnApplicationFocus(bool hasFocus)
    {
        justFocused = hasFocus;
    }

    // handle position, angle, casting
    void FixedUpdate()
    {

        // ground snapping
        RaycastHit hit;

        // Every hit rebuilds the axes on the surface plane. With level ground and camera,
        // Cross(cameraRight, up) is (0,0,1) and Cross((0,0,1), -up) is (1,0,0), so forward and
        // right match the flattened camera.
        if (Physics.Raycast(raycastSource.position, groundRaycastDir, out hit, groundRaycastDist, mask))
        {
            currentForward = Vector3.Cross(cameraTransform.right, hit.normal).normalized;
            currentRight = Vector3.Cross(currentForward, -hit.normal).normalized;
            
            var hitDist = (hit.point - transform.position).magnitude;
            var castDist = (groundRaycastTarget.position - transform.position).magnitude;
            // Height is the hit distance over the full cast length from the player's position: a
            // hit 1 unit below with a 4 unit cast gives 0.25.
            var heightRatio = hitDist / castDist;
            if (characterController.isGrounded)
            {
                animatorController.SetFloat("Height", 0);
            } else
            {
                animatorController.SetFloat("Height", heightRatio);
            }
            

            Debug.DrawRay(hit.point, hit.normal * hit.distance, Color.green);
            Debug.DrawRay(hit.point, currentForward, Color.blue);
            Debug.DrawRay(hit.point, currentRight, Color.red);
        } else
        {
            // With no ground in range, the axes come from the camera's forward flattened onto the
            // world horizontal, and Height is set to its maximum of 1.
            currentForward = Vector3.ProjectOnPlane(cameraTransform.forward, Vector3.up).normalized;
            currentRight = Vector3.Cross(-currentForward, Vector3.up).normalized;
            animatorController.SetFloat("Height", 1);
        }

        // check linecast object for shorthopping
        RaycastHit hop;
        // A short hop needs the low line to be blocked and the knee-height line clear, meaning an
        // obstacle lower than the knee. A cast down from the knee end then finds its top surface,
        // which must be tilted less than shortHopSurfaceTolerance degrees from flat.
        if (Physics.Linecast(shortHopBaseStart.position, shortHopBaseEnd.position, mask) && !Physics.Linecast(shortHopKneeStart.position, shortHopKneeEnd.position, mask))
        {
            if (Physics.Linecast(shortHopKneeEnd.position, shortHopBaseEnd.position, out hop, mask))
            {
                if (Vector3.Angle(Vector3.up, hop.normal) < shortHopSurfaceTolerance)
                {
                    isShortHopping = true;
                }
            }
        }


    }



    /// <summary>
    /// Handles one frame of normal control. It reads interaction keys and a possible claw start,
    /// then builds the horizontal move from WASD. It applies jump, rocket jump, glide or gravity to
    /// jumpVelocity and moves the controller once with the combined vector.
    /// </summary>
    void nonClawStuff()
    {
        var groundedVelocity = new Vector3(characterController.velocity.x, 0, characterController.velocity.z);
        animatorController.SetFloat("Velocity", groundedVelocity.magnitude / animMaxVelocity);
        
        animatorController.SetBool("IsGrounded", characterController.isGrounded);

        receivedInput = false;

        if (ClosePowerPylon != null)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                ClosePowerPylon.GetComponent<Pylon>().AddCrystal();
            }
        }

        if (CloseNPCEngineer != null)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                CloseNPCEngineer.GetComponent<NPCEngineer>().Interact();
            }
        }

        if (closeDropOff != null)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                closeDropOff.GetComponent<DropOff>().Interact();
            }
        }


        if (closeInteractable != null)
        {
            if (Input.GetKeyDown(KeyCode.E))
            {
                closeInteractable.GetComponent<InteractableThing>().Interact();
            }
        }



        // A claw point without a ClawPoint component costs 2 units.
        if (canClaw)
        {
            ClawPoint cp = ValidClawPoint.GetComponent<ClawPoint>();
            if (cp == null)
            {
                clawCost = 2;
            } else
            {
                clawCost = cp.Cost;
            }
            if (Input.GetMouseButtonDown(0))
            {
                clawSequence = true;
                animatorController.SetBool("InClawSequence", clawSequence);
                jumpVelocity = 0;
                drainTime = 0;
                // The claw aims 2.1 units below the claw point's position.
                clawTarget = ValidClawPoint.transform.position - Vector3.up * 2.1f;
                // Both branches start charging the same way, and only a powered start plays the
                // charging animation. Without power, charging can take nothing, so releasing the
                // button ends in the fail path.
                if (socketController.powerLevel > 0)
                {
                    clawPowerAttempt = 0;
                    isCharging = true;
                    animatorController.SetTrigger("ClawShotChargingTrigger");
                } else
                {
                    clawPowerAttempt = 0;
                    isCharging = true;
                }

                // Returning here skips movement and gravity for this frame, and charging takes
                // over from the next Update.
                return;
            }

        }


        currentMove = Vector3.zero;
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.W))
        {
            receivedInput = true;
            currentMove += currentForward;
        }
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKey(KeyCode.S))
        {
            receivedInput = true;
            currentMove += -currentForward;
        }
        if (Input.GetKeyDown(KeyCode.A) || Input.GetKey(KeyCode.A))
        {
            receivedInput = true;
            currentMove += -currentRight;
        }
        if (Input.GetKeyDown(KeyCode.D) || Input.GetKey(KeyCode.D))
        {
            receivedInput = true;
            currentMove += currentRight;
        }



        // While any direction key is held, the body turns toward the camera's flattened forward,
        // not toward the move direction.
        isMoving = receivedInput;
        if (isMoving)
        {
            transform.forward = Vector3.Slerp(transform.forward, Vector3.ProjectOnPlane(cameraTransform.forward, Vector3.up), turnSpeed * Time.deltaTime);
        }
        if (Input.GetMouseButtonUp(0))
        {
            isGliding = false;
            animatorController.SetBool("IsGliding", isGliding);
        }

        if (characterController.isGrounded)
        {
            isGliding = false;
            animatorController.SetBool("IsGliding", isGliding);
            // Rests on the ground with one step of gravity, so walking off a ledge falls from rest.
            jumpVelocity = -gravity * Time.deltaTime;

            // Landing after a glide takes one more unit, which uses up the partly drained unit,
            // and resets the drain display.
            if (totalEnergyTime > 0)
            {
                drainTime = 0;
                totalEnergyTime = 0;
                socketController.SetDrainage(0);
                socketController.RemovePower();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                jumpVelocity = jumpHeight;
                animatorController.SetTrigger("JumpTrigger");
            } else if (Input.GetMouseButtonDown(0) && !justFocused) 
            {
                // A rocket jump happens only if a unit could be removed, and it launches
                // rocketJumpModifier times higher than a normal jump.
                if (socketController.RemovePower())
                {
                    jumpVelocity = jumpHeight * rocketJumpModifier;
                    animatorController.SetTrigger("RocketJumpTrigger");
                }
            } else 
            {
                // The idle timer only runs while the controller is nearly still. Each time it
                // expires, Random.Range(0,3) gives a 1-in-3 chance of the idle animation, and the
                // timer restarts either way.
                if (characterController.velocity.magnitude < 0.001f)
                {
                    animIdleTime -= Time.deltaTime;
                    if (animIdleTime < 0)
                    {
                        if (Random.Range(0,3) == 1)
                        {
                            animatorController.SetTrigger("IdleAnimTrigger");
                        }
                        animIdleTime = animIdleMaxTime;
                    }
                }
            }

        } else
        {
            // In the air, a click starts a glide only if some energy remains.
            if (Input.GetMouseButtonDown(0) && !justFocused)
            {
                if (socketController.HasPower())
                {
                    isGliding = true;
                    animatorController.SetBool("IsGliding", isGliding);
                } 
            }

            // Gliding slows the fall only while moving downward, with the button held and power
            // left. Mathf.Sign(0) is 1, so the slowed fall starts on the frame after the peak.
            // With gravity 50 and resistance 0.2, the fall speeds up by 10 units/s².
            if (isGliding && Input.GetMouseButton(0) && Mathf.Sign(jumpVelocity) < 0 && socketController.HasPower())
            {

                drainTime += Time.deltaTime;
                totalEnergyTime += Time.deltaTime;


                jumpVelocity -= gravity * glideGravResistance * Time.deltaTime;

                // Shows the fraction of the current unit left: with EnergyDrainTime 2 and
                // drainTime 0.5, that is 0.75.
                socketController.SetDrainage((EnergyDrainTime - drainTime) / EnergyDrainTime);

                if (drainTime > EnergyDrainTime)
                {
                    // drain player energy bar
                    socketController.RemovePower();
                    drainTime = 0;
                }
                
            } else
            {
                jumpVelocity -= gravity * Time.deltaTime;
            }

            jumpVelocity = Mathf.Max(jumpVelocity, (isGliding && socketController.HasPower() ? glideTerminalVelocity : terminalVelocity));
        }

        // A short hop overrides whatever vertical speed was set above. The flag is cleared every
        // frame whether it was used or not, so FixedUpdate must set it again.
        if (isShortHopping && isMoving)
        {
            jumpVelocity = jumpHeight * shortHopModifier;
        }
        isShortHopping = false;
        // translate
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Cursor.lockState == CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }
        }

        // Normalizing keeps diagonal movement at the same speed: with moveSpeed 10 and a 0.02 s
        // frame, W+D moves 0.2 units horizontally.
        currentMove = (currentMove.normalized * moveSpeed + Vector3.up * jumpVelocity) * Time.deltaTime;
        characterController.Move(currentMove);
        justFocused = false;
    }

    /// <summary>
    /// Runs each frame while the claw charges. Holding the button drains energy, and every full
    /// EnergyDrainTime tries to take one unit, counting only successful removals. Releasing the
    /// button resets the drain state and ends charging. If nothing was taken the sequence fails;
    /// otherwise clawing runs on the next Update.
    /// </summary>
    void charging()
    {
        if (Input.GetMouseButton(0))
        {
            drainTime += Time.deltaTime;
            totalEnergyTime += Time.deltaTime;

            socketController.SetDrainage((EnergyDrainTime - drainTime) / EnergyDrainTime);
            if (drainTime > EnergyDrainTime)
            {
                if (socketController.RemovePower())
                {
                    clawPowerAttempt++;
                }
                
                drainTime = 0;
            }
        } else
        {
            drainTime = 0;
            totalEnergyTime = 0;
            socketController.SetDrainage(0);
            isCharging = false;



            if (clawPowerAttempt == 0)
            {
                isClawing = false;
                clawSequence = false;
                animatorController.SetBool("InClawSequence", clawSequence);
                animatorController.SetTrigger("ClawShotFailTrigger");
            } else
            {
                isClawing = true;
                
            }
        }

    }

    /// <summary>
    /// Runs once, on the frame after charging ends. Below the cost, every taken unit is refunded
    /// and the shot fails. Otherwise only the excess is refunded: with a cost of 2 and 3 units
    /// taken, the loop refunds one, and with exactly 2 it refunds none. The claw is then spawned
    /// above the player and doTheClaw starts.
    /// </summary>
    void clawing()
    {
        isClawing = false;
        if (clawPowerAttempt < clawCost)
        {
            for (int i = 0; i < clawPowerAttempt; i++)
            {
                socketController.SetDrainage(0);
                socketController.AddPower();
            }
            drainTime = 0;
            totalEnergyTime = 0;
            clawSequence = false;
            animatorController.SetBool("InClawSequence", clawSequence);
            animatorController.SetTrigger("ClawShotFailTrigger");

        } else
        {
            for (int i = clawPowerAttempt; i > clawCost; i--)
            {
                socketController.SetDrainage(0);
                socketController.AddPower();
            }

            animatorController.SetTrigger("ClawShotClawingTrigger");
            claw = Instantiate(Resources.Load<GameObject>("claw"));
            claw.transform.position = transform.position + Vector3.up * 2f;
            claw.transform.rotation = transform.rotation;
            claw.transform.localScale = Vector3.one * 50f;
            StartCoroutine("doTheClaw");
        }


    }

    /// <summary>
    /// For 1.5 s, the claw eases 3·Δt of the remaining way toward clawTarget each frame and turns
    /// to match the claw point's first child. The line renderer joins the arm tip to the claw. One
    /// model child stays hidden until the reel finishes.
    /// </summary>
    IEnumerator doTheClaw()
    {
        LineRenderer LR = GetComponent<LineRenderer>();
        LR.enabled = true;
        transform.Find("Model").GetChild(0).GetChild(0).gameObject.SetActive(false);
        float shootTime = 1.5f;
        Quaternion goTo = Quaternion.LookRotation(-ValidClawPoint.transform.GetChild(0).up, ValidClawPoint.transform.GetChild(0).forward);
        while (shootTime > 0)
        {
            claw.transform.position = Vector3.Lerp(claw.transform.position, clawTarget, 3f * Time.deltaTime);
            claw.transform.rotation = Quaternion.Slerp(claw.transform.rotation, goTo, 3f * Time.deltaTime);
            LR.SetPosition(0, armTip.position);
            LR.SetPosition(1, claw.transform.position);
            shootTime -= Time.deltaTime;
            yield return null;
        }

        isClawing = false;
        isReeling = true;
        StartCoroutine("doTheReel");
    }

    IEnumerator doTheReel()
    {
        LineRenderer LR = GetComponent<LineRenderer>();
        float yMid = (transform.position.y + clawTarget.y) / 2f;
        float yVel = 0f;


        // The lift ends once the player is within 6 units below clawTarget. yVel, moved directly
        // each frame without scaling by Δt, grows only while below the midpoint and then stays
        // constant.
        while (transform.position.y < clawTarget.y - 6)
        {
            if (transform.position.y < yMid)
            { 
                yVel += Time.deltaTime;
            }
            characterController.Move(Vector3.up * yVel);
            // Each frame the player turns 3% of the remaining angle toward the claw point's
            // facing.
            transform.forward = Vector3.Slerp(transform.forward, ValidClawPoint.transform.forward, 0.03f);

            LR.SetPosition(0, armTip.position);
            LR.SetPosition(1, claw.transform.position);
            yield return null;
        }
        LR.enabled = false;

        Destroy(claw);
        isReeling = false;
        isSwinging = true;
        animatorController.SetTrigger("ClawShotSwingingTrigger");

        transform.Find("Model").GetChild(0).GetChild(0).gameObject.SetActive(true);
        StartCoroutine("doTheSwing");
    }

    /// <summary>
    /// Waits about 3.17 s while the swing animation plays. It then ends the claw sequence, clears
    /// canClaw so another shot needs a new claw point, and starts the forward push.
    /// </summary>
    IEnumerator doTheSwing()
    {
        float swingTime = 3.1666667f;
        while (swingTime > 0)
        {
            swingTime -= Time.deltaTime;
            yield return null;
        }
        isSwinging = false;
        clawSequence = false;
        animatorController.SetBool("InClawSequence", clawSequence);
        canClaw = false;
        StartCoroutine("translateForward");
        animatorController.SetTrigger("ClawShotFinishTrigger");
    }

    IEnumerator translateForward()
    {
        // At 40 units/s for 0.25 s, this pushes the player about 10 units forward.
        float translateTime = 0.25f;
        while (translateTime > 0)
        {
            characterController.Move(transform.forward * 40f * Time.deltaTime);
            translateTime -= Time.deltaTime;
            yield return null;
        }
    }

    float animMaxVelocity;

    float animIdleMaxTime;
    float animIdleTime;

    void Update()
    {
        // Clearing the fail trigger every frame keeps a fail trigger the animator has not used
        // from firing later.
        animatorController.ResetTrigger("ClawShotFailTrigger");
        // Only one handler runs per frame, checked in this order. When a claw sequence is running
        // and neither charging nor clawing is set, nothing runs here and the coroutines control
        // the player.
        if (isCharging)
        {
            charging();
        } else if (isClawing)
        {
            clawing();

        } else if (!clawSequence)
        {
            nonClawStuff();
        } 
        
    }

   
}
