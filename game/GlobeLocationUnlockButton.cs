/*
 * On click, opens the unlock popup with the id, name and price of the location the popup shows.
 */
using TMPro;
using UnityEngine;

public class GlobeLocationUnlockButton : MonoBehaviour
{
    public GlobeLocationPopupScript Popup;
    public Animator PopupAnimation;

    void Clicked()
    {
        UnlockCityPopup.ShowUnlockPopup(Popup.Location.Id, Popup.Location.Name, Popup.Location.UnlockPrice);
    }



}
