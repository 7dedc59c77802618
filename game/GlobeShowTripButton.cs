/*
 * On each Clicked message, closes any open location popup and animates TripObject from 0 to 1 or
 * back over 0.5. The shown flag alternates the direction and starts false.
 */
using UnityEngine;

public class GlobeShowTripButton : MonoBehaviour
{
    public AlphaScript TripObject;

    private bool shown = false;

    void Clicked()
    {
        if (GlobeLocationPopupScript.Instance != null && GlobeLocationPopupScript.Instance.CurrentPinpoint != null)
            GlobeLocationPopupScript.Instance.Close();

        if (!shown)
            TripObject.Animate(0, 1, 0.5f);
        else
            TripObject.Animate(1, 0, 0.5f);

        shown = !shown;
    }
}
