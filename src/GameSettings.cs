using UnityEngine;


[CreateAssetMenu(fileName = "Game Settings", menuName = "Scriptable Object/Settings")]
public class GameSettings : ScriptableObject
{
    /// <summary>
    /// Duration of a single day or night, in seconds
    /// </summary>
    public float timeUnitDuration = 10;
}
