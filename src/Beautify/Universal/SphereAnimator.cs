/*
 * Pushes a Rigidbody back and forth along z each physics step: forward when z is below 1, backward
 * when it is past 8, and coasting in between.
 */
using UnityEngine;

namespace Beautify.Universal {

    public class SphereAnimator : MonoBehaviour {

        Rigidbody rb;
        void Start() {
            rb = GetComponent<Rigidbody>();
        }

        void FixedUpdate() {
            if (transform.position.z < 1) {
                rb.AddForce(Vector3.forward * 10);
            }
            else if (transform.position.z > 8) {
                rb.AddForce(-Vector3.forward * 10);
            }
        }

    }
}
