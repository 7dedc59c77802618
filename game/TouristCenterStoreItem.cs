/*
 * Tourist center store tile. SetData stores the item id and consumable flag and loads the image at
 * the given pivot. A click opens the buy popup with that id and flag.
 */
using UnityEngine;

public class TouristCenterStoreItem : MonoBehaviour
{
    public AsyncImageScript Image;
    public long ItemId;
    public bool Consumable;

    public void SetData(long itemId, string imageUrl, bool consumable, float pivotX, float pivotY)
    {
        ItemId = itemId;
        Consumable = consumable;
        Image.SetPivot(new Vector2(pivotX, pivotY));
        Image.LoadImage(imageUrl, null);
    }

    private void Clicked()
    {

        BuyItemPopup.ShowBuyItemPopup(ItemId, Consumable);
    }
}
