/*
 * Declares a ScriptableObject type with no fields and empty Start and Update bodies.
 */
using UnityEngine;

public class GrowthPlan : ScriptableObject
{

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
