/*
 * Button component whose Clicked handler calls Buy on the linked BuyItemPopup.
 */
using UnityEngine;

public class BuyItemPopupBuyButton : MonoBehaviour
{
    public BuyItemPopup BuyItem;

    void Clicked()
    {
        BuyItem.Buy();
    }
}
