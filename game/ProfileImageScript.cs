/*
 * Downloads an image with WWW and turns it into a centered sprite. It then scales Image uniformly
 * so the picture's shorter side matches MeasureImage: width for portrait images, height for
 * landscape or square ones.
 */
using UnityEngine;
using System.Collections;
using System;

public class ProfileImageScript : MonoBehaviour {
	public SpriteRenderer Image;

	public SpriteRenderer MeasureImage;

	public string ImageUrl;

	public void LoadImage(string imageUrl) {
		ImageUrl = imageUrl;
		StartCoroutine(LoadPictureEnumerator(ImageUrl, delegate (Sprite s) {
			Image.sprite = s;

			if (s.texture.width < s.texture.height) {	
				// The same factor is used on both axes to keep the aspect ratio. For example, a
				// measure width of 2 and an image width of 4 gives a scale of 0.5.
				Image.transform.localScale = new Vector3(MeasureImage.bounds.size.x / Image.bounds.size.x, MeasureImage.bounds.size.x / Image.bounds.size.x, 1);
			} else {
				Image.transform.localScale = new Vector3(MeasureImage.bounds.size.y / Image.bounds.size.y, MeasureImage.bounds.size.y / Image.bounds.size.y, 1);
			}
		}));
	}

	private IEnumerator LoadPictureEnumerator (string url, Action<Sprite> callback) {
		WWW www = new WWW(url);
		yield return www;
		
		Texture2D tex = www.texture;
		Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
		callback(s);
	}
}
