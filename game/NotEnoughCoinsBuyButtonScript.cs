/*
 * Sends a click to the not-enough-coins popup and picks one of its two buy actions by the
 * isEnoughButton flag.
 */
using UnityEngine;

public class NotEnoughCoinsBuyButtonScript : MonoBehaviour
{

    public NotEnoughCoinsPopupScript NotEnoughCoinsPopup;

    public bool isEnoughButton;

    void Clicked()
    {
        if (isEnoughButton)
        {
            NotEnoughCoinsPopup.BuyEnoughProduct();
        }
        else
        {
            NotEnoughCoinsPopup.BuyValueableProduct();
        }
    }
}
