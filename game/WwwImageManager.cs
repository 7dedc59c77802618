/*
 * Downloads an image and shows it on a target object's SpriteRenderer. RequestImage creates a new
 * object that survives scene loads, adds this component and calls SetParams. SetParams swaps in
 * the cached URL when WWWCache has one and starts doRequest. The coroutine waits for the download,
 * writes it to the cache, builds a centred sprite, optionally shrinks the target to fit the size
 * limits, assigns the sprite, runs the callback and then destroys its own object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
public class WwwImageManager : MonoBehaviour
{
    public GameObject goToAddSpriteTo;
    public string url;
    private int maxWidth;
    private int maxHeight;
    private Action callback;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static WwwImageManager RequestImage(GameObject goToAddSpriteTo, string url, int maxWidth = 0, int maxHeight = 0, Action callback = null)
    {
        GameObject go = new GameObject();
        go.name = "WwwImageManager (" + url + ")";

        WwwImageManager m = go.AddComponent<WwwImageManager>();
        m.SetParams(goToAddSpriteTo, url, maxWidth, maxHeight, callback);

        return m;
    }

    public void SetParams(GameObject goToAddSpriteTo, string url, 
        int maxWidth, int maxHeight, Action callback)
    {
        this.url = url;
        this.goToAddSpriteTo = goToAddSpriteTo;
        this.maxWidth = maxWidth;
        this.maxHeight = maxHeight;
        this.callback = callback;

        if (WWWCache.HasCache(url))
        {
            this.url = WWWCache.CacheUrl(url);
        }

        StartCoroutine(doRequest());
    }

    public IEnumerator doRequest()
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            yield return null;
        }
        // A failure to write the cache is only logged, so the sprite is still built and assigned.
        if (www.bytes != null)
        {
            try
            {
                WWWCache.WriteCache(www);
            }
            catch (Exception ex)
            {
                Debug.LogError("Could not write to cache. " + ex.Message);
            }
        }
        
        Texture2D tex = www.texture;
        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        yield return null;
        
        // A zero limit means no limit. For example, a 400x200 texture with maxWidth 200 gives a
        // factor of 0.5. With maxHeight 50, the scaled height of 100 still exceeds the limit, so
        // the factor becomes 0.25.
        if (maxWidth != 0 || maxHeight != 0)
        {
            float scaleFactor = 1f;
            if (maxWidth != 0)
            {
                if (s.texture.width > maxWidth)
                {
                    scaleFactor = (float)maxWidth / (float)s.texture.width;
                }
            }
            if (maxHeight != 0)
            {
                // This check uses the height after width scaling. When it wins, its factor is
                // smaller, so the width still fits, and the factor only ever shrinks the target's
                // existing scale.
                if (s.texture.height * scaleFactor > maxHeight)
                {
                    scaleFactor = (float)maxHeight / (float)s.texture.height;
                }
            }
            yield return null;
            if (scaleFactor != 1f && goToAddSpriteTo != null)
            {
                goToAddSpriteTo.transform.localScale = goToAddSpriteTo.transform.localScale * scaleFactor;
            }
        }

        yield return null;

        if (goToAddSpriteTo != null){
            goToAddSpriteTo.GetComponent<SpriteRenderer>().sprite = s;
        }

        yield return null;
        if (callback != null)
        {
            callback();
        }

        yield return null;
        Destroy(gameObject);
    }

}
