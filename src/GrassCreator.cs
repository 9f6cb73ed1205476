/*
 * Rings the object with grass prefab instances evenly spaced around the z axis, each with its
 * Visual child shifted randomly along local x. Update rebuilds the whole ring whenever _grassCount
 * differs from the count last built, such as after an inspector change at runtime.
 */
using System.Collections.Generic;
using UnityEngine;

public class GrassCreator : MonoBehaviour
{
    [SerializeField] private int _grassCount = 100;
    [SerializeField] private float _grassRandomHeight = 0.2f;

    private int _lastGrassCount = 0;

    private List<GameObject> _grassList = new List<GameObject>();

    [SerializeField] private GameObject _grassPrefab;

    void Start()
    {
        CreateGrass();
    }

    private void CreateGrass()
    {
        if (_grassCount == 0)
            return;

        // E.g. 100 blades are spaced 3.6 degrees apart.
        float spacingAngle = 360 / (float)_grassCount;

        _lastGrassCount = _grassCount;
        for (float i = 0; i < 360; i += spacingAngle)
        {
            var grass = Instantiate(_grassPrefab, transform.position, Quaternion.Euler(0, 0, i), transform);

            // The prefab needs a direct child named Visual.
            Transform visual = grass.transform.Find("Visual");
            Vector3 randomPosition = visual.localPosition;
            // The shift is uniform within plus or minus _grassRandomHeight.
            randomPosition.x += Random.Range(-_grassRandomHeight, _grassRandomHeight);
            visual.localPosition = randomPosition;

            _grassList.Add(grass);
        }
    }

    private void DeleteGrass()
    {
        for (int i = _grassList.Count - 1; i >= 0; i--)
        {
            // Destroy is deferred until the end of the frame, so the new ring is built before the
            // old one disappears.
            Destroy(_grassList[i]);
        }

        _grassList.Clear();
    }

    private void Update()
    {
        if (_grassCount != _lastGrassCount)
        {
            DeleteGrass();
            CreateGrass();
            return;
        }
    }
}
