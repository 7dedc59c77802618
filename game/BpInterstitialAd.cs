/*
 * Shows one interstitial ad per component, first through WidespaceAds and, if that load fails,
 * through an Audience Network interstitial. Start checks the editor, the currency rules and the
 * shared AdLoading flag, subscribes to the WidespaceAds events and runs showAntenna, which plays
 * the antenna animation for two seconds before requesting the ad. Loading and Showing track this
 * instance's state, while the static AdLoading blocks other instances until a close or a fallback
 * failure clears it. The failure and close paths unsubscribe from the WidespaceAds events so later
 * events don't reach this component.
 */
using UnityEngine;
using System.Collections;
using Assets.scripts.Analytics;

public class BpInterstitialAd : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances: set when a request starts and cleared only after the ad closes or
    /// the fallback fails, so another component's Start bails out in the meantime.
    /// </summary>
    public static bool AdLoading = false;

    public bool Loading;
    public bool Showing;
    private bool started;

    public Animator AntennaAnimator;

    private AudienceNetwork.InterstitialAd interstitialAd;

    void Start()
    {
        // Guards against starting a second request if Start is called again.
        if(!started)
        {
            started = true;
            
            if(Application.isEditor)
            {
                Loading = false;
                Showing = false;
                return;
            }

            if(!CurrencyManager.AllowAd() || AdLoading)
            {
                Debug.Log("Not allowed to show ad");
                Loading = false;
                Showing = false;
                return;
            }
            AdLoading = true;
            Loading = true;
            Showing = false;

            WidespaceAds.onAdLoadedEvent += onAdLoadedEvent;                
            WidespaceAds.onAdLoadFailedEvent += onAdLoadFailedEvent;
            WidespaceAds.onAdClosedEvent += onAdClosedEvent;

            StartCoroutine(showAntenna());
        }
    }

    IEnumerator showAntenna()
    {
        AntennaAnimator.enabled = true;
        yield return Yielders.Get(2f);
        WidespaceAds.ShowAd();
    }

    public bool LoadingOrShowing()
    {
        return Loading || Showing;
    }

    /// <summary>
    /// A Widespace ad arrived: it is counted through CurrencyManager.AdSeen and the state moves
    /// from loading to showing.
    /// </summary>
    void onAdLoadedEvent()
    {
        CurrencyManager.AdSeen();
        Loading = false;
        Showing = true;
    }

    void onAdLoadFailedEvent()
    {
        // Unsubscribes first so a late Widespace event can't act on this component while the
        // fallback runs.
        WidespaceAds.onAdLoadedEvent -= onAdLoadedEvent;
        WidespaceAds.onAdLoadFailedEvent -= onAdLoadFailedEvent;
        WidespaceAds.onAdClosedEvent -= onAdClosedEvent;

        loadFacebookAd();
    }

    void onAdClosedEvent()
    {
        Debug.Log("onAdClosedEvent in BpInterstitialAd");

        StartCoroutine(slowSetNoAdShowing());
    }

    private bool closing;

    IEnumerator slowSetNoAdShowing()
    {
        // The closing flag makes repeated close events run this sequence only once.
        if(closing) yield break;
        closing = true;
        yield return Yielders.Get(1f);


        AntennaAnimator.SetTrigger("Hide");
        yield return Yielders.Get(2f);
        // AdLoading is released only after the antenna has hidden, about three seconds after the
        // close event.
        AdLoading = false;
        WidespaceAds.onAdLoadedEvent -= onAdLoadedEvent;
        WidespaceAds.onAdLoadFailedEvent -= onAdLoadFailedEvent;
        WidespaceAds.onAdClosedEvent -= onAdClosedEvent;
        Loading = false;
        Showing = false;
    }

    void loadFacebookAd()
    {
        string placement = string.Empty;
        placement = "YOUR_FB_PLACEMENT_ID";

        // Register ties the ad's callbacks to this GameObject, and the delegates below are set
        // before LoadAd is called.
        this.interstitialAd = new AudienceNetwork.InterstitialAd(placement);

        // Register for callbacks
        this.interstitialAd.Register(gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        this.interstitialAd.InterstitialAdDidLoad = delegate()
        {
            // The fallback counts as a seen ad as soon as it loads and is shown at once; Loading
            // and Showing keep their earlier values until it fails or closes.
            CurrencyManager.AdSeen();
            this.interstitialAd.Show();
        };

        // Failure and close of the fallback both end the whole attempt: flags cleared, antenna
        // hidden and the shared AdLoading released.
        this.interstitialAd.InterstitialAdDidFailWithError = delegate(string error)
        {
            Debug.Log(error);
            Loading = false;
            Showing = false;
            AntennaAnimator.SetTrigger("Hide");
            AdLoading = false;
        };

        this.interstitialAd.InterstitialAdDidClose = delegate()
        {
            Loading = false;
            Showing = false;
            AntennaAnimator.SetTrigger("Hide");
            AdLoading = false;
        };

        // Initiate a request to load an ad.
        this.interstitialAd.LoadAd();
    }
}
