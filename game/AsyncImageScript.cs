/*
 * Downloads an image through a file cache into a sprite, then scales it on a target renderer to
 * cover or fit a measuring renderer's bounds. When this object cannot run coroutines, LoadImage
 * spawns a helper object that loads into the same renderers and then destroys itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class AsyncImageScript : MonoBehaviour {
    public SpriteRenderer Image;
    public SpriteRenderer MeasureImage;
    public Vector2 customPivot = new Vector2(0.5f, 0.5f);
    public bool LoadOnStart;
    public bool LoadInactive;
    public string ImageUrl;
    public bool Fill = true;
	public float toAlpha = 1;
	private bool fromCache;

    public System.Action callback;
    public bool ShouldDestroy;

    private void Start()
    {
        if (LoadOnStart) {
            LoadImage(ImageUrl, callback);
        }
    }

    public void SetPivot(Vector2 customPivot) {
        this.customPivot = customPivot;
    }

    public void LoadImage(string imageUrl, Action callback = null, float toAlpha = 1)
    {
        // Coroutines need an active object, so inactive objects, or ones flagged LoadInactive,
        // hand the load to a new active helper whose own LoadInactive is false.
        if (this.gameObject.activeInHierarchy && !LoadInactive) {
			this.toAlpha = toAlpha;
            ImageUrl = imageUrl;
            this.callback = callback;
			StartCoroutine (LoadPictureEnumerator (ImageUrl, (s) => {
                SetSprite(s);
			}));
        } else {
            GameObject go = new GameObject("AsyncImageScript: " + imageUrl);
            AsyncImageScript script = go.AddComponent<AsyncImageScript>();
            script.Image = Image;
            script.MeasureImage = MeasureImage;
            script.Fill = Fill;
            script.customPivot = customPivot;
            script.ShouldDestroy = true;
            script.LoadImage(imageUrl, callback, toAlpha);
        }
    }

    public void SetSprite(Sprite s) {
        StartCoroutine(waitForSize(s));
    }

    private IEnumerator waitForSize(Sprite s) {

        // Waits until the measuring renderer has a height, which also keeps the measure ratio
        // below from dividing by zero.
        while (MeasureImage.bounds.size.y == 0) {
            yield return null;
        }

        Image.sprite = s;

        // Scale is reset first because bounds include it, so the ratios use the sprite's own size.
        Image.transform.localScale = Vector3.one;

        // Fill covers the measure area. A 2 by 1 image on a 1 by 1 area is wider, so heights match
        // at scale 1 and the width overflows to 2.
        if (Fill) {
            float imageRatio = Image.bounds.size.x / Image.bounds.size.y;
            float measureRatio = MeasureImage.bounds.size.x / MeasureImage.bounds.size.y;

            if (imageRatio > measureRatio) {
                Image.transform.localScale = new Vector3(MeasureImage.bounds.size.y / Image.bounds.size.y, MeasureImage.bounds.size.y / Image.bounds.size.y, 1);
            } else {
                Image.transform.localScale = new Vector3(MeasureImage.bounds.size.x / Image.bounds.size.x, MeasureImage.bounds.size.x / Image.bounds.size.x, 1);
            }
        } else {
            // Otherwise the image fits inside: the same 2 by 1 image matches widths at scale 0.5,
            // becoming 1 by 0.5.
            float imageRatio = Image.bounds.size.x / Image.bounds.size.y;
            float measureRatio = MeasureImage.bounds.size.x / MeasureImage.bounds.size.y;

            if ( imageRatio < measureRatio) {
                Image.transform.localScale = new Vector3(MeasureImage.bounds.size.y / Image.bounds.size.y, MeasureImage.bounds.size.y / Image.bounds.size.y, 1);
            } else {
                Image.transform.localScale = new Vector3(MeasureImage.bounds.size.x / Image.bounds.size.x, MeasureImage.bounds.size.x / Image.bounds.size.x, 1);
            }
        }

		var alphaScript = Image.gameObject.GetComponent<AlphaScript>();
		if (alphaScript != null) {
			alphaScript.Animate(0, toAlpha, 0.25f);
		}

        if (callback != null) {
            callback();
        }

        // Helper objects remove themselves once the sprite is placed.
        if (ShouldDestroy) {
            Destroy(gameObject);
        }
    }

	System.Collections.IEnumerator LoadPictureEnumerator( string url, Action<Sprite> callback )
	{
		bool shouldCache = false;

		// A cached url loads from the cache copy instead of the network.
		if (WWWCache.HasCache(url))
		{
			url = WWWCache.CacheUrl(url);
			fromCache = true;
		}
		else
		{
			shouldCache = true;
		}

		WWW www = new WWW(url);
		yield return www;

		if (shouldCache)
		{
			// A failed cache write is only logged; the sprite is still made.
			try
			{
				WWWCache.WriteCache(www);
			}
			catch (Exception e)
			{
				Debug.LogError("Could not write to cache. " + e.Message);
			}
		}

        Texture2D tex = www.texture;
        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), customPivot);

        callback(s);
    }

}
