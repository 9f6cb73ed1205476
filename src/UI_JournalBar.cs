using System.Collections.Generic;
using UnityEngine;

public class UI_JournalBar : MonoBehaviour
{
    public GameObject barElementPrefab;
    public Transform barElementParent;

    private List<UI_JournalBarElement> barElements = new List<UI_JournalBarElement>();

    //Instantiates history prefabs, must be called once at the start.
    public void InitializeJournalBar(List<GrowthEnvironment> growthHistory)
    {
        for (int i = 0; i < growthHistory.Count; i++)
        {
            var barElement = Instantiate(barElementPrefab, barElementParent).GetComponent<UI_JournalBarElement>();
            barElement.SetIndicatorState(growthHistory[i]);
            barElements.Add(barElement);
        }
    }

    //Update bar, create new history entries if count exceeds the current number, if it's the same amount as existing ones, update.
    public void UpdateJournalBar(List<GrowthEnvironment> growthHistory)
    {
        // The first call builds the elements from scratch. Later calls reuse them and only append
        // for new history entries.
        if (barElements.Count == 0)
        {
            InitializeJournalBar(growthHistory);
            return;
        }

        // Elements beyond the history count are left as they were; the bar never shrinks.
        for (int i = 0; i < growthHistory.Count; i++)
        {
            if (i >= barElements.Count)
            {
                var barElement = Instantiate(barElementPrefab, barElementParent).GetComponent<UI_JournalBarElement>();
                barElements.Add(barElement);
            }
            barElements[i].SetIndicatorState(growthHistory[i]);
        }
    }
}

public enum GrowthEnvironment
{
    DAY, 
    NIGHT,
    UNKNOWN //No info
}
