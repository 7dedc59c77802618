/*
 * Tile for one store item. SetItem shows the item's price and type icon and starts loading its
 * image. A click reports the tile to the store controller as the selected item. The loaded sprite
 * is written back onto the item, so later uses of that item reuse it.
 */
using UnityEngine;
using TMPro;
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class StoreItemScript : MonoBehaviour {

	public StoreController Controller;
	public Item item;
	public SpriteRenderer ItemImageObject;
	public SpriteRenderer ItemTypeImageObject;
	public TextMeshPro ItemNameText;
	public TextMeshPro ItemCostText;

	private Camera cam;

	private Vector3 touchPosDown;
	private float maxDistanceThisClick;
	private bool mayClick;
	
	void Start()
	{
	    cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		ItemNameText.gameObject.SetActive(false);
	}

	public void SetItem(Item item)
	{
		this.item = item;
        StartCoroutine(loadImage());
		mayClick = true;
		ItemCostText.text = (item.CoinsPrice == 0 ? ScriptLocalization.Get("Common texts/COMMON_FREE") : item.CoinsPrice + string.Empty);
		ItemTypeImageObject.sprite = item.GetItemTypeSprite();
	}
	
	void Clicked()
	{
	    Controller.SelectedItem(this);
	}

	/// <summary>
	/// Without a cached sprite, it asks the image manager to fill the renderer and then polls every
	/// frame until the renderer has a sprite, however long that takes.
	/// </summary>
	private IEnumerator loadImage()
	{
        if(item.ImageSprite == null)
        {
            WwwImageManager.RequestImage(ItemImageObject.gameObject, item.ImageUrl, 0, 0, null);
            while (ItemImageObject.sprite == null) yield return null;
        }
        else
        {
            ItemImageObject.sprite = item.ImageSprite;
        }
        item.ImageSprite = ItemImageObject.sprite;
        yield return null;

	}
}
