/*
 * Store button that opens the buy confirmation popup for its assigned item.
 */
using UnityEngine;

public class StoreBuyButton : MonoBehaviour
{
    public StoreController Controller;
    public Item item;

    public void Clicked()
    {
        Controller.ShowBuyConfirmation(item);
    }
}
