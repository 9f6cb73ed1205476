/*
 * Turns the planet about the z axis, either by dragging inside its disc with the mouse or with the
 * horizontal input axis, and eases the spin to zero after keyboard input stops. While turning it
 * pushes state and angular velocity to ItemManager's slots, and every frame it reports the
 * velocity through OnAngularVelocityChanged.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    [SerializeField] private float rotationSpeed;
    [SerializeField] private float rotationSpeedArrowKeys;
    [SerializeField] private float angularMouseRotationFactor = 0.006f;
    [SerializeField] private float rotationDampTime = 0.4f;
    private Transform tr;
    private float startAngle;

    /// <summary>
    /// True from a mouse press inside the planet disc until the button is released.
    /// </summary>
    private bool rotate = false;
    
    
    public System.Action<float> OnAngularVelocityChanged;
    private float angularVelocity;

    private float rotationDampTimer = 0f;

    [SerializeField] private float planetRadius = 5;


    private void Start()
    {
        tr = GetComponent<Transform>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector2 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            if (targetPos.sqrMagnitude < planetRadius * planetRadius)
            {
                rotate = true;
                Vector2 pos = Vector2.zero - targetPos;
                // The angle is taken of the vector from the cursor toward the centre; curAngle
                // below uses the same convention, so only their difference matters.
                startAngle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
            }
        }
        else if (Input.GetMouseButtonUp(0) && rotate)
        {
            rotate = false;
        }

        if (rotate)
        {
            Vector3 targetPos = Vector3.zero - Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float curAngle = Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg;
            // DeltaAngle gives the shortest signed difference, within -180..180, so crossing the
            // 180-degree seam does not flip the direction.
            float diffAngle = Mathf.DeltaAngle(startAngle, curAngle);

            Quaternion rotation = Quaternion.AngleAxis(diffAngle, Vector3.forward);

            // The planet turns by only a fraction of diffAngle per frame while startAngle closes
            // on curAngle at the same rate, so the remaining difference shrinks and the planet
            // catches up smoothly.
            tr.rotation = Quaternion.Slerp(tr.rotation, tr.rotation * rotation, rotationSpeed * Time.deltaTime);

            startAngle = Mathf.LerpAngle(startAngle, curAngle, rotationSpeed * Time.deltaTime);


            // Example: a remaining difference of 50 degrees gives 50 * 0.006 = 0.3 with the
            // default factor; keyboard mode instead stores degrees per frame.
            angularVelocity = diffAngle * angularMouseRotationFactor;
            ItemManager.instance.CheckFlowerState();
            ItemManager.instance.UpdateAngularVelocity(angularVelocity);
        }
        else
        {

            float input = Input.GetAxis("Horizontal");
            float angVel = 0;
            if (Mathf.Abs(input) > 0.01f)
            {
                // Negated so positive horizontal input turns the planet clockwise; each frame with
                // input restarts the damping.
                angVel = -input * rotationSpeedArrowKeys * Time.deltaTime;
                angularVelocity = angVel;
                rotationDampTimer = 0f;
            }
            else if (Mathf.Abs(angularVelocity) > 0.01f)
            {
                rotationDampTimer += Time.deltaTime;
                // Ease-out curve: with rotationDampTime 0.4 and 0.1 s elapsed, t = 0.25 becomes
                // 0.4375, so the velocity keeps 56.25% of the previous frame's value; because
                // angularVelocity is overwritten, the reductions compound.
                float t = Mathf.Min(rotationDampTimer, rotationDampTime) / rotationDampTime;
                t = (1 - (1 - t)*(1 - t));
                angVel = Mathf.Lerp(angularVelocity, 0, t);
                angularVelocity = angVel;
                if (rotationDampTimer > rotationDampTime)
                {
                    // Once the damping time has passed the spin is forced to zero and the slots
                    // are told, since the 0.01 threshold below would otherwise skip that final
                    // update.
                    rotationDampTimer = 0f;
                    angularVelocity = 0;
                    ItemManager.instance.UpdateAngularVelocity(angularVelocity);
                }
            }

            if (Mathf.Abs(angVel) > 0.01f)
            {
                ItemManager.instance.CheckFlowerState();
                ItemManager.instance.UpdateAngularVelocity(angularVelocity);
                tr.Rotate(0, 0, angVel);
            }
        }

        OnAngularVelocityChanged?.Invoke(angularVelocity);
    }

    /// <summary>
    /// Angle of the local x axis in world space, in degrees from -180 to 180; ItemManager uses it
    /// to map slots.
    /// </summary>
    public float GetRotation()
    {
        return Mathf.Atan2(tr.right.y, tr.right.x) * Mathf.Rad2Deg;
    }
}
