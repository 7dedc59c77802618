/*
 * Popup that shows the sprite and localized name of a bought store item.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class StoreItemBoughtPopupScript : MonoBehaviour
{

	public SpriteRenderer ItemImage;
	public TextMeshPro ItemNameText;
	
	public void SetItem(Item item)
	{
		ItemImage.sprite = item.ImageSprite;
		ItemNameText.text = item.LocalName;
	}
}
