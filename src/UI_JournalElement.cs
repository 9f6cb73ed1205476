/*
 * Fills one journal row from a FlowerJournalElement: seed colour, growth history bar and completed
 * mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_JournalElement : MonoBehaviour
{
    public UI_JournalBar journalBar;
    public Image seedIcon;
    public GameObject completedIcon;

    public void InitializeJournalElement(FlowerJournalElement journalElement)
    {
        seedIcon.color = journalElement.SeedColor;
        
        journalBar.UpdateJournalBar(journalElement.History);

        completedIcon.SetActive(journalElement.Completed);
    }

    /// <summary>
    /// Unlike initialization, this leaves the seed colour unchanged; UpdateJournalBar grows the bar
    /// to the new history length.
    /// </summary>
    public void UpdateJournalElement(FlowerJournalElement journalElement)
    {
        journalBar.UpdateJournalBar(journalElement.History);
        completedIcon.SetActive(journalElement.Completed);
    }

}
