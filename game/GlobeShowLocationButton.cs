/*
 * On a Clicked message from the globe's raycast, closes any open location popup and opens the
 * pinpoint of the player's current city, if that city has one.
 */
using System.Linq;
using UnityEngine;

public class GlobeShowLocationButton : MonoBehaviour
{
    public GlobeScript Globe;

    void Clicked()
    {
        if (GlobeLocationPopupScript.Instance != null && GlobeLocationPopupScript.Instance.CurrentPinpoint != null)
            GlobeLocationPopupScript.Instance.Close();

        var gls = Globe.GlobeLocations.FirstOrDefault(x => x.LocationId == Player.currentCityId);

        if (gls != null && gls.Pinpoint != null)
            gls.Pinpoint.ShowMe(1, true, true);
    }
}
