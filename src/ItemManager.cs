/*
 * Places twelve flower slots evenly around a circular planet centred on the world origin and
 * handles the mouse side of planting and harvesting. A flower created by CreateFlower follows the
 * cursor each frame. Near the surface it snaps outward and drops into the slot under it, while
 * releasing it over an occupied slot or out in open space destroys it, with a warning marker shown
 * in both cases. When nothing is dragged, a click in the band just outside the planet harvests a
 * fully grown flower. Slot indices are measured relative to the planet's current rotation.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; PlayerController reaches the slot updates through it.
    /// </summary>
    public static ItemManager instance;

    [SerializeField] float planetRadius = 5;
    [SerializeField] float flowerHoverInner = 0.25f;
    [SerializeField] float flowerHoverOuter = 1.25f;
    [SerializeField] float selectionRadius = 3;

    [SerializeField] float growTimer = 15;

    private FlowerSlot[] flowerSlots;

    [SerializeField] private GameObject flowerSlotPrefab;
    [SerializeField] private Transform flowerSlotParent;

    private Flower draggedItem;

    [SerializeField] private PlayerController planet;
    [SerializeField] private Transform deletionWarning;
    [SerializeField] private Transform growCircle;

    void Awake()
    {
        // A second manager removes only this component and leaves the existing instance in place.
        if (instance != null)
        {
            Debug.LogError("Instance already exists, deleting self.");
            Destroy(this);
            return;
        }
        
        instance = this;
    }

    private void Start()
    {
        flowerSlots = new FlowerSlot[12];

        // Each slot is placed on the surface at the centre of its 30-degree sector, using the same
        // index mapping that GetPositionIndex reverses.
        for (int i = 0; i < flowerSlots.Length; i++)
        {
            var flowerSlot = Instantiate(flowerSlotPrefab, flowerSlotParent).GetComponent<FlowerSlot>();
            UpdateTransformPositionByIndex(flowerSlot.transform, i);
            flowerSlots[i] = flowerSlot;
        }
    }

    private void Update()
    {
        ItemHandling();
    }

    private void ItemHandling()
    {
        if (draggedItem)
        {
            // dist is the cursor's distance from the planet centre at the origin.
            Vector2 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            float dist = targetPos.magnitude;
            // With the default values this branch covers any distance under 6.25 units.
            if (dist < planetRadius + flowerHoverOuter)
            {
                if (dist < planetRadius + flowerHoverInner)
                {
                    // Cursor positions below 5.25 are pushed out along the same direction, e.g. a
                    // cursor at (3, 0) becomes (5.25, 0), so the flower never sinks into the
                    // planet.
                    targetPos = (targetPos / dist) * (planetRadius + flowerHoverInner);
                }

                //Update position and rotation of dragged flower
                draggedItem.transform.position = targetPos;
                // Subtracting 90 degrees turns the flower's local up axis to point away from the
                // planet centre.
                draggedItem.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg - 90, Vector3.forward);

                // The slot is looked up from the snapped position, which keeps the cursor's angle.
                int index = GetPositionIndex(draggedItem.transform.position);
                //If there is already a flower in the slot, Look differently
                if (flowerSlots[index].HasFlower())
                {
                    if (!deletionWarning.gameObject.activeSelf)
                    {
                        deletionWarning.gameObject.SetActive(true);
                    }
                        //Warning indicator
                    deletionWarning.position = targetPos;
                    deletionWarning.rotation = draggedItem.transform.rotation;
                }
                else if (deletionWarning.gameObject.activeSelf)
                {
                    deletionWarning.gameObject.SetActive(false);
                }

                if (Input.GetMouseButtonUp(0))
                {
                    //if there is already a flower, delete the dragged flower
                    if (flowerSlots[index].HasFlower())
                    {
                        Destroy(draggedItem.gameObject);
                        draggedItem = null;
                    }
                    //Else set flower to slot
                    else
                    {
                        // The slot records the flower before it is reparented, and draggedItem is
                        // cleared so later frames stop moving it with the cursor.
                        flowerSlots[index].SetFlower(draggedItem);
                        draggedItem.MoveFlowerToParent(flowerSlots[index].transform);
                        draggedItem = null;
                    }

                    //Disable Indicator After setting
                    if (deletionWarning.gameObject.activeSelf)
                    {
                        deletionWarning.gameObject.SetActive(false);
                    }
                }
            }
            //If destroy flower then keep track of position to destroy flower
            else
            {
                //Move flower
                //Update position and rotation of dragged flower
                draggedItem.transform.position = targetPos;
                // Beyond the outer ring the flower follows the cursor freely and the warning is
                // always shown, because releasing here never plants.
                draggedItem.transform.rotation = Quaternion.AngleAxis(Mathf.Atan2(targetPos.y, targetPos.x) * Mathf.Rad2Deg - 90, Vector3.forward);

                if (!deletionWarning.gameObject.activeSelf)
                {
                    deletionWarning.gameObject.SetActive(true);
                }
                //Warning indicator
                deletionWarning.position = targetPos;
                deletionWarning.rotation = draggedItem.transform.rotation;
                if (Input.GetMouseButtonUp(0))
                {
                    Destroy(draggedItem.gameObject);
                    draggedItem = null;

                    //Disable Indicator After setting
                    if (deletionWarning.gameObject.activeSelf)
                    {
                        deletionWarning.gameObject.SetActive(false);
                    }
                }
            }
        }
        else if (Input.GetMouseButtonDown(0))
        {
            // Only reached when nothing is dragged. PlayerController treats clicks inside the
            // planet radius as rotation, and the check below requires a distance above it, so one
            // click does not do both.
            Vector2 targetPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            int index = GetPositionIndex(targetPos);
            float dist = targetPos.magnitude;
            // Defaults give a harvest band from 5 to 8 units from the centre.
            if (dist > planetRadius && dist < planetRadius + selectionRadius)
            {
                var flower = flowerSlots[index].GetFlower();
                if (flower && flower.IsFullyGrown(true))
                {
                    flower.Harvest();
                    flowerSlots[index].RemoveFlower();
                }
            }
        }
    }

    /// <summary>
    /// Converts a world position to a slot index: its angle is wrapped into 0..360, the planet's
    /// rotation from GetRotation (-180..180) is subtracted and wrapped again, and the result is
    /// split into 30-degree sectors. Example: a point at (0, 5) has angle 90; with the planet
    /// turned 30 degrees that becomes 60, giving index 2. The clamp keeps the result a valid array
    /// index.
    /// </summary>
    private int GetPositionIndex(Vector2 pos)
    {
        float angle = Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg;
        float separation = 360f / flowerSlots.Length;
        if (angle < 0)
        {
            angle += 360;
        }
        angle -= planet.GetRotation();
        if (angle < 0)
        {
            angle += 360;
        }
        if (angle >= 360)
        {
            angle -= 360;
        }
        return Mathf.Clamp(Mathf.FloorToInt(angle / separation), 0, flowerSlots.Length - 1);
    }

    /// <summary>
    /// Inverse of GetPositionIndex: index 0 with no planet rotation lands at 15 degrees, about
    /// (4.83, 1.29) for radius 5, and the transform is turned so its up axis faces outward.
    /// </summary>
    private void UpdateTransformPositionByIndex(Transform t, int index)
    {
        float separation = 360f / flowerSlots.Length;
        float angle = index * separation + separation * 0.5f;
        angle += planet.GetRotation();
        if (angle < 0)
        {
            angle += 360;
        }

        Vector3 pos = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0) * planetRadius;

        t.position = pos;
        t.rotation = Quaternion.AngleAxis(Mathf.Atan2(pos.y, pos.x) * Mathf.Rad2Deg - 90, Vector3.forward);
    }

    public void CreateFlower(GameObject prefab)
    {
        Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // z is zeroed so the new flower sits on the z = 0 plane used by the planet and slots.
        position.z = 0;
        var flower = Instantiate(prefab, position, Quaternion.identity).GetComponent<Flower>();
        // From the next Update on, ItemHandling moves this flower with the cursor.
        draggedItem = flower;
    }

    /// <summary>
    /// Called by PlayerController on frames where the planet turns.
    /// </summary>
    public void CheckFlowerState()
    {
        foreach (FlowerSlot slot in flowerSlots)
        {
            slot.CheckFlowerState();
        }
    }

    /// <summary>
    /// Forwards the planet's current angular velocity to every slot.
    /// </summary>
    public void UpdateAngularVelocity(float angVel)
    {
        foreach (FlowerSlot slot in flowerSlots)
        {
            slot.UpdateAngularVelocity(angVel);
        }
    }
}
