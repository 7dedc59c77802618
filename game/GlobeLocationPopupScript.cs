/*
 * Shared popup for one globe location: it shows name, a star requirement and a state row, and on
 * close releases the pinpoint that opened it.
 */
using TMPro;
using UnityEngine;

public class GlobeLocationPopupScript : MonoBehaviour
{
    public static bool IsShowing;
    /// <summary>
    /// Set in `Awake`; globe rotators check whether this popup is active before they allow
    /// dragging.
    /// </summary>
    public static GlobeLocationPopupScript Instance;

    public TextMeshPro NameText;
    public TextMeshPro StarsDescriptionText;
    public TextMeshPro StarsText;
    public GlobeLocationPinpointScript CurrentPinpoint;
    public GlobeLocation Location;
    public GameObject UnlockButton;
    public GameObject ComingSoonContainer;

    void Awake()
    {
        Instance = this;

    }
    public void SetLocation(GlobeLocation l, GlobeLocationPinpointScript pinpoint, bool withUnlockButton = true)
    {

        CurrentPinpoint = pinpoint;
        Location = l;

        NameText.text = l.Name;        
        // The localized text's "[0]" is replaced with the required star count.
        StarsDescriptionText.text = I2.Loc.ScriptLocalization.Get("Unlock city/UNLOCK_CITY_STARS_TEXT").Replace("[0]", l.RequiredStars.ToString());
        // Shows owned over required stars, e.g. "12/30".
        StarsText.text = CurrencyManager.Stars + "/" + l.RequiredStars;

        gameObject.SetActive(true);

        // A user count takes priority over `ComingSoon`. In that branch the unlock button keeps
        // its previous state.
        if(l.CurrentUsers > 0)
        {
            ComingSoonContainer.SetActive(true);
            ComingSoonContainer.GetComponentInChildren<TextMeshPro>().text = l.CurrentUsers + " spelare";
        }else
        if (l.ComingSoon)
        {
            ComingSoonContainer.SetActive(true);
            UnlockButton.SetActive(false);
        }
        else
        {
            ComingSoonContainer.SetActive(false);
            UnlockButton.SetActive(withUnlockButton);
        }

        

    }
    void Clicked()
    {
        // Clicks are ignored while the globe is in `MONITOR` mode.
        if (GlobeScript.MONITOR)
        {
            return;
        }

        Close();
    }
    public void Close()
    {
        IsShowing = false;
        gameObject.SetActive(false);
        // Resets the pinpoint's zoom, forced city id and lock before the reference is dropped.
        if (CurrentPinpoint != null)
        {
            CurrentPinpoint.Unclick();
        }

        CurrentPinpoint = null;

    }
}
