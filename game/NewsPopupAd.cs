/*
 * Loads a native ad into this popup shortly after it appears and fades the popup in once the ad's
 * cover image is ready. Start clears the shared static Closed flag and waits 0.4 s before calling
 * LoadAd. The load callback fills in the title, call to action, and subtitle plus body, logs an
 * impression and animates alpha from 0 to 1. A failed load destroys the popup, and Clicked
 * forwards taps to the ad.
 */
using UnityEngine;
using System.Collections;
using AudienceNetwork;
using UnityEngine.UI;
using TMPro;

public class NewsPopupAd : MonoBehaviour
{
    public TextMeshPro AdTitle, AdText, AdCallToAction;
    public AsyncImageScript Image;
    public NativeAd nativeAd;

    // Ad loaded
    bool loaded;
    /// <summary>
    /// Closed is static, so every instance shares it; the load callbacks do nothing once it is
    /// true.
    /// </summary>
    public static bool Closed = false;

    // ----------------

    void Start()
    {
        Closed = false;
        StartCoroutine(LoadAdWithDelay());
    }

    public IEnumerator LoadAdWithDelay()
    {
        yield return Yielders.Get(0.4f);
        if (gameObject != null)
        {
            LoadAd();
        }
    }

    public void LoadAd()
    {
        string placementID = "YOUR_AUDIENCE_NETWORK_PLACEMENT_ID";
        // The delegates below capture this local variable, which refers to the same ad object as
        // the field.
        var nativeAd = new NativeAd(placementID);
        this.nativeAd = nativeAd;
       
        nativeAd.RegisterGameObjectForImpression(gameObject, null, CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>());

        // Setup delegates
        nativeAd.NativeAdDidLoad = delegate()
        {
            // loaded stops a second load callback from filling in the popup twice.
            if (!Closed && !loaded && nativeAd != null)
            {
                loaded = true;

                if (Image != null)
                {
                    // The texts are filled in only after the cover image has loaded, so the image
                    // and texts appear together in the fade.
                    Image.LoadImage(nativeAd.CoverImageURL, delegate ()
                    {
                        if (nativeAd != null && !Closed)
                        {
                            // Text now
                            if (AdTitle != null)
                            {
                                AdTitle.text = nativeAd.Title;
                            }
                            if (AdCallToAction != null)
                            {
                                AdCallToAction.text = nativeAd.CallToAction;
                            }
                            if (AdText != null)
                            {
                                AdText.text = nativeAd.Subtitle + "\n\n" + nativeAd.Body;
                            }
                            if (nativeAd != null)
                            {
                                nativeAd.ExternalLogImpression();
                            }

                            // Alpha in
                            gameObject.GetComponent<AlphaScript>().Animate(0f, 1f, 0.4f);
                        }
                    }, 1f);
                }
            }
        };

        nativeAd.NativeAdDidFailWithError = delegate (string error)
        {
            // With no ad there is nothing to show, so the whole popup object is destroyed.
            Destroy(gameObject);
        };

        nativeAd.NativeAdWillLogImpression = delegate ()
        {
        };

        nativeAd.NativeAdDidClick = delegate ()
        {
        };
        // Load
        nativeAd.LoadAd();
    }

    void Clicked()
    {
        nativeAd.ExternalClick();
    }
}
