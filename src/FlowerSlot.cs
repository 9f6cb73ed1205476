/*
 * Holds at most one Flower and forwards state checks and angular velocity to it. SetFlower refuses
 * a second flower until RemoveFlower clears the slot, and CheckFlowerState clears it once the
 * flower object is destroyed, because Unity's == null is true for destroyed objects.
 */
using UnityEngine;

public class FlowerSlot : MonoBehaviour
{
    private Flower flower;
    
    public bool HasFlower()
    {
        return flower != null;
    }

    public void CheckFlowerState()
    {
        if (flower == null)
        {
            RemoveFlower();
            return;
        }

        flower?.UpdateState();
    }

    public void UpdateAngularVelocity(float angVel)
    {
        flower?.UpdateAngularVelocity(angVel);
    }

    public void RemoveFlower()
    {
        flower = null;
    }

    public void SetFlower(Flower f)
    {
        if (flower)
        {
            Debug.LogError("Already has a flower");
            return;
        }

        flower = f;
    }

    public Flower GetFlower()
    {
        return flower;
    }
}
