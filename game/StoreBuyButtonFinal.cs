/*
 * Forwards one click to the confirmation's Buy, then locks itself until SetItem re-arms it.
 */
using UnityEngine;

public class StoreBuyButtonFinal : MonoBehaviour
{

    public StoreBuyConfirmationPopupScript BuyConfirmation;
    public bool mayClick;

    public void Clicked()
    {
        if (!mayClick) return;
        mayClick = false;
        BuyConfirmation.Buy();
    }
}
