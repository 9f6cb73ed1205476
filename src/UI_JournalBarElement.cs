/*
 * Shows one of three indicator objects for a growth entry's day, night or unknown state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_JournalBarElement : MonoBehaviour
{
    public GameObject daytimeIndicator;
    public GameObject nighttimeIndicator;
    public GameObject unknownIndicator;
    public void SetIndicatorState(GrowthEnvironment environment)
    {
        // Everything is hidden first so switching state never leaves two indicators visible, and a
        // value outside the three cases leaves all hidden.
        HideAll();
        switch(environment)
        {
            case GrowthEnvironment.DAY: 
            daytimeIndicator.SetActive(true);
            break;
            case GrowthEnvironment.NIGHT:
            nighttimeIndicator.SetActive(true);
            break;
            case GrowthEnvironment.UNKNOWN:
            unknownIndicator.SetActive(true);
            break;
        }
    }

    private void HideAll()
    {
        daytimeIndicator.SetActive(false);
        nighttimeIndicator.SetActive(false);
        unknownIndicator.SetActive(false);
    }
}
