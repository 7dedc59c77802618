/*
 * Loads a quest character image from a URL with a bottom-centre pivot, and registers a callback
 * that copies its sprite and scale onto the shadow, then shows the content.
 */
using UnityEngine;

public class QuestPinpointScript : MonoBehaviour {

	public GameObject Content;

	public AsyncImageScript Image;

	public SpriteRenderer ShadowImage;
	
	public void SetCharacterResource(string imageUrl)
	{
		Image.SetPivot (new Vector2 (0.5f, 0f));
		Image.ImageUrl = imageUrl;
		Image.callback = delegate(){
			ShadowImage.transform.localScale = Image.Image.transform.localScale;
			ShadowImage.sprite = Image.Image.sprite;
		};
		Content.SetActive (true);
	}
}
