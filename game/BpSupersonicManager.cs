/*
 * Sets up a single persistent Supersonic agent for rewarded videos and the offerwall and turns
 * their rewards into results for other screens. Init creates the GameObject holding this manager
 * and a SupersonicEvents component and stores it in Instance, and Awake keeps that object across
 * scene loads. Start initializes the agent with a user id derived from the stored uid, OnEnable
 * and OnDisable add and remove the event handlers in matching pairs, and pause changes are
 * forwarded to the agent. Rewards are handed on through ParameterPassing under the only_show_cash
 * and only_show_item keys.
 */
using UnityEngine;
using System.Collections.Generic;

public class BpSupersonicManager : MonoBehaviour
{
    public static BpSupersonicManager Instance;

    /// <summary>
    /// Returns without doing anything once Instance is set, so repeated calls keep a single
    /// manager.
    /// </summary>
    public static void Init()
    {
        if(Instance != null)
            return;

        GameObject go = new GameObject();
        go.name = "BpSupersonicManager";
        BpSupersonicManager bps = go.AddComponent<BpSupersonicManager>();

        go.AddComponent<SupersonicEvents>();

        Instance = bps;
    }

    void Awake()
    {
        GameObject.DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        Supersonic.Agent.start();
        Supersonic.Agent.shouldTrackNetworkState(true);
        // The user id is the lowercase SHA-1 hash of the uid stored in PlayerPrefs, taken over its
        // UTF-8 bytes, so the same stored uid always yields the same id.
        string userId = WwwManager.CalculateSHA1(PlayerPrefs.GetString("uid"), System.Text.Encoding.UTF8).ToLower();
        string appKey = "YOUR_SUPERSONIC_APP_KEY";
        // Rewarded video and the offerwall are both initialized with the same app key and user id.
        Supersonic.Agent.initRewardedVideo(appKey, userId);
        Supersonic.Agent.initOfferwall(appKey, userId);
    }

    void OnEnable()
    {
        SupersonicEvents.onOfferwallAdCreditedEvent += OfferwallAdRewardedEvent;
        
        // rewarded video events
        SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
        SupersonicEvents.onVideoStartEvent += VideoStartEvent;
        SupersonicEvents.onVideoEndEvent += VideoEndEvent;
    }

    void OnDisable()
    {
        SupersonicEvents.onOfferwallAdCreditedEvent -= OfferwallAdRewardedEvent;
        SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
        SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
        SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
        SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
        SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
        SupersonicEvents.onVideoAvailabilityChangedEvent -= VideoAvailabilityChangedEvent;
        SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
        SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
    }

    /// <summary>
    /// Forwards the application's pause and resume to the agent.
    /// </summary>
    void OnApplicationPause(bool isPaused)
    {
        if(isPaused)
        {
            Supersonic.Agent.onPause();
        }
        else
        {
            Supersonic.Agent.onResume();
        }
    }

    /// <summary>
    /// Adds the credited amount to any only_show_cash value already waiting in the result bundle,
    /// so credits from several offerwall events accumulate: a pending 50 plus 20 new credits stores
    /// 70. A missing or non-integer credits entry leaves the result unchanged.
    /// </summary>
    private void OfferwallAdRewardedEvent(Dictionary<string, object> result)
    {
        if(result.ContainsKey("credits"))
        {
            int credits = 0;
            if(int.TryParse(result["credits"] + "", out credits))
            {
                Dictionary<string, string> bundle = ParameterPassing.GetResultBundle();
                if(bundle != null && bundle.ContainsKey("only_show_cash"))
                {
                    credits += int.Parse(bundle["only_show_cash"] + "");
                }
                ParameterPassing.PutResult("only_show_cash", credits + "");
            }
        }
    }

    /// <summary>
    /// Returns false without showing anything when no rewarded video is available.
    /// </summary>
    public bool Show()
    {
        if(Supersonic.Agent.isRewardedVideoAvailable())
        {
            Supersonic.Agent.showRewardedVideo();
            return true;
        }
        return false;
    }

    public void ShowOfferwall()
    {
        Supersonic.Agent.showOfferwall();
    }

    #region RewardedVideo delegate methods
    
    void RewardedVideoInitSuccessEvent()
    {
    }

    void RewardedVideoInitFailEvent(SupersonicError error)
    {
    }

    void RewardedVideoAdOpenedEvent()
    {
    }

    void RewardedVideoAdClosedEvent()
    {
    }

    void VideoAvailabilityChangedEvent(bool available)
    {
        bool isVideoAvailable = available;
    }

    void VideoStartEvent()
    {
    }

    void VideoEndEvent()
    {
    }

    /// <summary>
    /// After a rewarded video, refreshes the currency and puts item 7 into the results under
    /// only_show_item.
    /// </summary>
    void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
    {
        CurrencyManager.Instance.Refresh(false);
        
        ParameterPassing.PutResult("only_show_item", "7");
    }

    #endregion
}
