/*
 * Keeps one journal entry per flower ID, built from the growth histories flowers report at end of
 * life, and mirrors each entry into a UI element keyed by the same ID. A first report creates the
 * entry and its UI; later reports replace the stored history only when they have fewer UNKNOWN
 * stages. OnFlowerFullyEvolved fires whenever a created or replaced entry has no UNKNOWN stage
 * left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;

public class FlowerJournal : MonoBehaviour
{
    public UI_JournalElement uiJournalElementPrefab;
    public Transform journalParent;
    List<FlowerJournalElement> _flowerJournal = new();
    Dictionary<int, UI_JournalElement> uiJournalElements = new();

    public static Action<int> OnFlowerFullyEvolved;

    private void Start()
    {
        Flower.OnFlowerEndOfLife += OnFlowerEndOfLife;
    }

    private void OnDestroy()
    {
        Flower.OnFlowerEndOfLife -= OnFlowerEndOfLife;
    }

    private void OnFlowerEndOfLife(Flower flower, List<GrowthEnvironment> growthHistory)
    {        
        var entry = _flowerJournal.Where(x => x.ID == flower.ID).FirstOrDefault();
        
        if (entry == null)
        {
            FlowerJournalElement element = new()
            {
                ID = flower.ID,
                History = growthHistory,
                Completed = !growthHistory.Contains(GrowthEnvironment.UNKNOWN),
                SeedColor = flower.SeedColor
            };
            
            _flowerJournal.Add(element);
            NewJournalEntryCreated(element);
            
            if (element.Completed)
            {
                OnFlowerFullyEvolved?.Invoke(element.ID);
            }
        }
        else
        {
            // E.g. stored [DAY, UNKNOWN, UNKNOWN] has two unknowns and a new [DAY, NIGHT, UNKNOWN]
            // has one, so the new one replaces it; equal counts are ignored.
            List<GrowthEnvironment> currentUnknown = growthHistory.Where(x => x == GrowthEnvironment.UNKNOWN).ToList();
            List<GrowthEnvironment> storageUnknown = entry.History.Where(x => x == GrowthEnvironment.UNKNOWN).ToList();
        
            //More recent infos
            if (currentUnknown.Count < storageUnknown.Count)
            {
                // The reported list is stored by reference, not copied.
                entry.History = growthHistory;
                entry.Completed = currentUnknown.Count == 0;
                FlowerJournalUpdated(entry);

                if (entry.Completed)
                {
                    OnFlowerFullyEvolved?.Invoke(entry.ID);
                }
            }
        
        }
    }

    void NewJournalEntryCreated(FlowerJournalElement journalElement)
    {
        UI_JournalElement element = Instantiate(uiJournalElementPrefab, journalParent);
        element.InitializeJournalElement(journalElement);
        // Dictionary.Add throws on a duplicate ID; entries and UI elements are only added
        // together, after the lookup above finds no entry.
        uiJournalElements.Add(journalElement.ID, element);
    }

    void FlowerJournalUpdated(FlowerJournalElement journalElement)
    {
        UI_JournalElement element;
        // Updates are skipped for an ID with no UI element.
        if (uiJournalElements.TryGetValue(journalElement.ID, out element))
        {
            element.UpdateJournalElement(journalElement);
        }
    }
}

/// <summary>
/// Plain data record for one flower type's best known history.
/// </summary>
public class FlowerJournalElement
{
    public int ID { get; set; }
    public List<GrowthEnvironment> History { get; set; }
    public bool Completed { get; set; }
    public Color SeedColor { get; set; }
}
