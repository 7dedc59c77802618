/*
 * Clicked forwards to Claim on the assigned guitar popup.
 */
using UnityEngine;
using ASPen.P31RestKit;

public class GuitarClaimButton : MonoBehaviour 
{
    public GuitarPopupScript Guitar;

    void Clicked() 
    {
        Guitar.Claim();
    }
}
