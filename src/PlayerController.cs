/*
 * Maps keyboard input each frame to the BasicMovement on the same object and handles the cursor
 * lock, locking the cursor at start.
 */
using UnityEngine;

[RequireComponent(typeof(BasicMovement))]
public class PlayerController : MonoBehaviour
{
    BasicMovement basicMovement;
    // Start is called before the first frame update
    void Start()
    {
        basicMovement = GetComponent<BasicMovement>();
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {
        // MOVEMENT
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKey(KeyCode.W))
        {
            basicMovement.MoveForward();
        }

        if (Input.GetKeyDown(KeyCode.S) || Input.GetKey(KeyCode.S))
        {
            basicMovement.MoveBackwards();
        }

        if (Input.GetKeyDown(KeyCode.A) || Input.GetKey(KeyCode.A))
        {
            basicMovement.StrafeLeft();
        }

        if (Input.GetKeyDown(KeyCode.D) || Input.GetKey(KeyCode.D))
        {
            basicMovement.StrafeRight();
        }

        // Jump fires only on the frame Space is pressed, so holding Space gives one jump. W, A, S
        // and D call their moves on every frame the key is held.
        if (Input.GetKeyDown(KeyCode.Space))
        {
            basicMovement.Jump();
        }


        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape unlocks a locked cursor and locks a free one; any other lock mode also
            // becomes None.
            if(Cursor.lockState == CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.Locked;
            }
            else
            {
                Cursor.lockState = CursorLockMode.None;
            }
        }
    }
}
