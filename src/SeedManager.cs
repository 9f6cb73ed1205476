/*
 * Unlocks seed buttons one at a time from flowerList: the first at start, then the next each time
 * FlowerJournal reports a flower id fully evolved for the first time, briefly showing an award
 * icon.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SeedManager : MonoBehaviour
{
    [SerializeField] List<Flower> flowerList = new List<Flower>();
    [SerializeField] public Transform seedButtonParent;
    public ItemFlower seedButtonPrefab;

    private int currentIndex = 0;

    private float awardDuration = 2f;
    private float awardTimer;

    public Image newSeedAwardIcon;
    
    List<int> successfullyEvolvedPlants = new List<int>();
    
    void Start()
    {
        FlowerJournal.OnFlowerFullyEvolved += OnFlowerFullyEvolved;
        var btn = Instantiate(seedButtonPrefab, seedButtonParent);
        btn.Initialize(flowerList[currentIndex].gameObject);
    }

    private void OnDestroy()
    {
        FlowerJournal.OnFlowerFullyEvolved -= OnFlowerFullyEvolved;
    }

    private void OnFlowerFullyEvolved(int id)
    {
        // Repeated reports for the same id are ignored, so each id can unlock at most one seed.
        if (successfullyEvolvedPlants.Contains(id)) return;
        successfullyEvolvedPlants.Add(id);
        AwardNewSeed();
    }

    private void Update()
    {
        if (newSeedAwardIcon != null && newSeedAwardIcon.gameObject.activeSelf)
        {
            awardTimer += Time.deltaTime;
            // The icon hides itself once awardDuration, two seconds, has passed.
            if (awardTimer > awardDuration)
            {
                newSeedAwardIcon.gameObject.SetActive(false);
            }
        }
    }

    private void AwardNewSeed()
    {
        // After every entry is unlocked, currentIndex keeps growing but no button or icon appears;
        // e.g. with three flowers, a third distinct id gives index 3 and nothing happens.
        currentIndex++;
        if (currentIndex < flowerList.Count)
        {
            var btn = Instantiate(seedButtonPrefab, seedButtonParent);
            btn.Initialize(flowerList[currentIndex].gameObject);

            if (newSeedAwardIcon != null)
            {
                newSeedAwardIcon.gameObject.SetActive(true);
                awardTimer = 0;
            }
        }        
    }
}
