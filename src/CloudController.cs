/*
 * Drifts the object left every physics step and wraps it to the opposite side once its x drops
 * below outerThreshold.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody))]
public class CloudController : MonoBehaviour {

    private Rigidbody rbody;

    [SerializeField]
    private float moveSpeed = 5f;
    [SerializeField]
    private float outerThreshold = -20f;

    // Start is called before the first frame update
    void Start() {
        rbody = GetComponent<Rigidbody>();
    }

    private void FixedUpdate() {
        rbody.velocity = Vector3.left * moveSpeed;
        if (rbody.position.x<outerThreshold) {
            // With the default -20, the object reappears at x = 20, and its y and z stay the same.
            rbody.MovePosition(new Vector3(-outerThreshold, rbody.position.y, rbody.position.z));
        }
    }
}
