/*
 * Clicked forwards to Upgrade on the assigned guitar popup.
 */
using UnityEngine;
using ASPen.P31RestKit;

public class GuitarUpgradeButton : MonoBehaviour 
{
    public GuitarPopupScript Guitar;

    void Clicked() 
    {
        Guitar.Upgrade();
    }
}
