/*
 * Holds the player's currency, energy, ad limits and per-location star progress in static fields,
 * filled from the server's currency response and drawn onto the city HUD. Refresh starts
 * updateCurrency, which posts to the server; RenderCurrency parses the reply and sets Initiated
 * and ShouldRefresh, and on a later frame Update pushes the values into the texts, energy circle
 * and backpack image, then clears the flags. The static AddCoins, AddTickets and AddEnergy methods
 * post changes and then call Refresh on the live instance to redraw. The statics outlive the scene
 * instance, so code can read balances while Instance is null.
 */
using MiniJSON;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Update only draws once RenderCurrency has run, so the static fields it reads must be filled
/// before any HUD refresh.
/// </summary>
public class CurrencyManager : MonoBehaviour
{
    public TextMeshPro currencyText;
    public TextMeshPro ticketsText;
    public AsyncImageScript BackpackerBag;
    public ItemsPackageCityMenuButton ItemsPackageButton;
    public GameObject energyProgressObject;
    public GameObject coinStackObject;
    public GameObject ticketSymbolObject;
    public GameObject globeButtonObject;
    public ParticleSystem CoinsRain;
    public ParticleSystem CoinsGainGlow;

    /// <summary>
    /// Set in Start, so the most recently started manager receives refreshes and the static
    /// helpers' callbacks.
    /// </summary>
    public static CurrencyManager Instance;
    /// <summary>
    /// Becomes true after the first RenderCurrency and is not cleared in this file; until then
    /// Update draws nothing.
    /// </summary>
    public static bool Initiated;
    /// <summary>
    /// Set by RenderCurrency and cleared by Update only after a successful redraw, so a hidden HUD
    /// keeps the request pending for later frames.
    /// </summary>
    public static bool ShouldRefresh;
    /// <summary>
    /// When true, Update counts the texts up with TextMeshProAnimator instead of setting them
    /// directly; it starts true before the first render so the first values animate in.
    /// </summary>
    public static bool ShouldAnimate;
    /// <summary>
    /// Makes the low-energy popup appear at most once while this flag stays set; nothing in this
    /// file clears it.
    /// </summary>
    public static bool HasShownEnergyLowPopUp;

    public static long BackpackerDay;
    public static long Coins;
    public static long Energy;
    public static long MaxEnergy;
    public static long Tickets;
    public static long Stars;
    public static int UnclaimedStars;
    public static int UnclaimedSouvenirs;
    public static int BackpackCapacity;
    public static int OwnedItemsSize;
    public static float BackpackFillRate;
    public static long NextBackpackId;
    public static long FacebookRequests;
    public static int AdsPerDay;
    public static int AdsInterval;
    public static string BackpackImageUrl;
    public static int SeenVideosToday;
    public static int MaxVideosPerDay;
    public static int EnergyItems;
    public static long EnergyItemId;
    public static string EnergyItemImageUrl;
    public static int BackpackLevel = -1;
    public static UserLocation UserLocationData;
    public static IList<CurrencyLocationStar> LocationStars;

    /// <summary>
    /// Set true by Refresh and false at the end of RenderCurrency, so it stays true until a
    /// response is actually rendered.
    /// </summary>
    public static bool Loading;

    void Start()
    {
        Instance = this;
        if (!Initiated)
        {
            ShouldAnimate = true;
        }
    }

    /// <summary>
    /// Runs the redraw on the main loop so network callbacks only set flags; the work waits until
    /// the energy circle is active in the hierarchy.
    /// </summary>
    void Update()
    {
        if (Initiated && ShouldRefresh)
        {
            if (energyProgressObject.activeInHierarchy)
            {
                if (currencyText != null)
                {
                    if (!ShouldAnimate)
                    {
                        currencyText.text = "" + Coins;
                    }
                    else
                    {
                        // Reads the number still shown on screen to compare against the new
                        // balance; if the text is not a number, TryParse leaves 0 and no coin rain
                        // plays.
                        long oldCoins = 0;
                        long.TryParse(currencyText.text, out oldCoins);

                        // Coin rain only plays on a drop in the balance, e.g. the text shows 120
                        // and Coins is now 100.
                        if (oldCoins > Coins)
                        {
                            StartCoroutine(RainCoins());
                        }

                        TextMeshProAnimator.Init(currencyText.gameObject, Coins);
                    }
                }

                if (ticketsText != null)
                {
                    if (!ShouldAnimate)
                    {
                        ticketsText.text = "" + Tickets;
                    }
                    else
                    {
                        TextMeshProAnimator.Init(ticketsText.gameObject, Tickets);
                    }
                }


                if (energyProgressObject != null)
                {
                    // Energy is shown as a fraction of the maximum, e.g. 30 of 50 gives a circle
                    // at 0.6.
                    energyProgressObject.GetComponent<EnergyProgressCircle>().SetCapacity((float) Energy/MaxEnergy);
                }
                // Runs as a coroutine, but the check itself completes in the first step before the
                // single yield.
                StartCoroutine(checkEnergyLow());


                // Passes the URL string from the last render; SetBackpack hands it straight to the
                // image loader.
                SetBackpack(BackpackImageUrl);
                // Both flags are cleared together, so the next redraw is unanimated unless Refresh
                // asks for animation again.
                ShouldRefresh = false;
                ShouldAnimate = false;
            }
        }
    }

    /// <summary>
    /// Waits one frame, posts an empty form for the user's currency, and renders the "data" object
    /// of the reply; a null reply renders nothing and leaves Loading set.
    /// </summary>
    IEnumerator updateCurrency()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        yield return null;
        WwwManager.DoPost(WwwManager.API_URL + "get_user_currency.php", dict, results =>
        {
            if (results != null)
            {
                var json = (IDictionary)Json.Deserialize(results);
                var resultData = (IDictionary)json["data"];
                
                RenderCurrency(resultData);
            }
        });
        yield return null;
    }

    /// <summary>
    /// Updates only the core balances and leaves ShouldRefresh unset, so the HUD is not redrawn by
    /// this call; the callback runs only when a reply arrives.
    /// </summary>
    public static void RefreshCoinsAndTickets(Action callback = null)
    {
        WwwManager.DoPost(WwwManager.API_URL + "get_user_currency.php", null, results =>
        {
            if (results != null)
            {
                var json = (IDictionary)Json.Deserialize(results);
                var resultData = (IDictionary)json["data"];

                // A missing key gives "" + null, an empty string, so TryParse fails and writes 0
                // into the field.
                long.TryParse("" + resultData["backpacker_day"], out BackpackerDay);
                long.TryParse("" + resultData["coins"], out Coins);
                long.TryParse("" + resultData["tickets"], out Tickets);
                long.TryParse("" + resultData["energy"], out Energy);
                long.TryParse("" + resultData["max_energy"], out MaxEnergy);
                long.TryParse("" + resultData["stars"], out Stars);
                long.TryParse("" + resultData["facebook_requests"], out FacebookRequests);

                if (callback != null) {
                    callback.Invoke();
                }
            }
        });
    }

    /// <summary>
    /// Replaces the whole star list; each entry has a type name, a star slot number and the
    /// threshold value to reach, with unparseable numbers read as 0.
    /// </summary>
    public void SetStars(IList dataList)
    {
        LocationStars = new List<CurrencyLocationStar>();
        for (var i = 0; i < dataList.Count; i++)
        {
            var item = (IDictionary)dataList[i];
            var star = new CurrencyLocationStar();
            star.StarType = "" + item["star_type"];
            
            int.TryParse("" + item["star"], out star.Star);
            int.TryParse("" + item["star_value"], out star.StarValue);
            LocationStars.Add(star);
        }
    }

    /// <summary>
    /// Counts the true arguments, e.g. (true, false, true) gives 2.
    /// </summary>
    private int countTrue(params bool[] args)
    {
        return args.Count(t => t);
    }

    /// <summary>
    /// Recounts stars and souvenirs from LocationStars and UserLocationData; it does nothing until
    /// SetStars has supplied a list.
    /// </summary>
    public void CheckStars()
    {
        if (LocationStars == null) {
            return;
        }
        var unclaimedStars = 0;
        var unclaimedSouvenirs = 0;
        foreach (CurrencyLocationStar star in LocationStars)
        {
            long starsSpecificValue = 0;
            var starValue = star.StarValue;

            // The type name selects which progress counter of the location is compared; an unknown
            // type leaves progress at 0, so such a star counts only if its threshold is 0 or less.
            if (star.StarType.Equals("SOUVENIRS")) 
            {
                starsSpecificValue = countTrue(UserLocationData.Souvenir1, UserLocationData.Souvenir2, UserLocationData.Souvenir3);
            }
            else if (star.StarType.Equals("JOBS")) 
            {
                starsSpecificValue = UserLocationData.Jobs;
            }
            else if (star.StarType.Equals("SINGLE_QUESTIONS")) 
            {
                starsSpecificValue = UserLocationData.SingleQuestions;
            }
            else if (star.StarType.Equals("DAYS")) 
            {
                starsSpecificValue = UserLocationData.Days;
            }
            else if (star.StarType.Equals("EARNED")) 
            {
                starsSpecificValue = UserLocationData.Earned;
            }
            else if (star.StarType.Equals("SPENT")) 
            {
                starsSpecificValue = UserLocationData.Spent;
            }
            else if (star.StarType.Equals("GUITAR")) 
            {
                starsSpecificValue = UserLocationData.GuitarTickets;
            }
            else if (star.StarType.Equals("JOB_CHAIN")) 
            {
                starsSpecificValue = UserLocationData.JobChainJobs;
            }
            else if (star.StarType.Equals("HOTEL_1")) 
            {
                starsSpecificValue = UserLocationData.Hotel1Sleeps;
            }
            else if (star.StarType.Equals("HOTEL_3")) 
            {
                starsSpecificValue = UserLocationData.Hotel3Sleeps;
            }
            else if (star.StarType.Equals("HOTEL_5")) 
            {
                starsSpecificValue = UserLocationData.Hotel5Sleeps;
            }
            else if (star.StarType.Equals("STREET")) 
            {
                starsSpecificValue = UserLocationData.StreetSleeps;
            }
            else if (star.StarType.Equals("CUSTOM"))
            {
                switch(star.Star)
                {
                    case 1:
                        starsSpecificValue = UserLocationData.CustomStar1;
                        break;

                    case 2:
                        starsSpecificValue = UserLocationData.CustomStar2;
                        break;

                    case 3:
                        starsSpecificValue = UserLocationData.CustomStar3;
                        break;

                    case 4:
                        starsSpecificValue = UserLocationData.CustomStar4;
                        break;

                }
            }

            // Progress is capped at the threshold, so a star then counts only when progress has
            // reached it, e.g. a JOBS star with value 5 and 7 jobs is capped to 5 and passes the 5
            // >= 5 test.
            if (starsSpecificValue > starValue) {
                starsSpecificValue = starValue;
            }

            // already claimed?
            var starClaimed = false;
            // The star's slot number picks its claimed flag; a slot outside 1 to 4 is treated as
            // unclaimed.
            switch (star.Star)
            {
                case 1:
                    starClaimed = UserLocationData.Star1Claimed;
                    break;
                case 2:
                    starClaimed = UserLocationData.Star2Claimed;
                    break;
                case 3:
                    starClaimed = UserLocationData.Star3Claimed;
                    break;
                case 4:
                    starClaimed = UserLocationData.Star4Claimed;
                    break;
            }

            if (starsSpecificValue >= starValue && !starClaimed)
            {
                unclaimedStars++;
            }
        }

        // Souvenirs are counted apart from stars: each one owned but not yet claimed adds one.
        if (UserLocationData.Souvenir1 && !UserLocationData.Souvenir1Claimed)
        {
            unclaimedSouvenirs++;
        }
        if (UserLocationData.Souvenir2 && !UserLocationData.Souvenir2Claimed)
        {
            unclaimedSouvenirs++;
        }
        if (UserLocationData.Souvenir3 && !UserLocationData.Souvenir3Claimed)
        {
            unclaimedSouvenirs++;
        }

        UnclaimedStars = unclaimedStars;
        UnclaimedSouvenirs = unclaimedSouvenirs;
    }


    /// <summary>
    /// Checks in order: not travelling, a positive daily allowance, enough minutes since the last
    /// ad, and today's count below the allowance; the first failing check logs and returns false.
    /// </summary>
    public static bool AllowAd()
    {
        if (GlobeScript.Travelling)
        {
            Debug.Log("Not allowed to show ads while travelling");
            return false;
        }

        if (AdsPerDay <= 0)
        {
            Debug.Log("Not allowed to show ad: AdsPerDay == 0");
            return false;
        }

        // A stored time that does not parse as a tick count is ignored, so only the daily limit
        // applies.
        if(PlayerPrefs.HasKey("LastAdSeen"))
        {
            string lastDayText = PlayerPrefs.GetString("LastAdSeen");
            long lastAdMomment = 0;

            if (long.TryParse(lastDayText, out lastAdMomment))
            {
                DateTime lastAd = new DateTime(lastAdMomment);
                // With AdsInterval 30, an ad seen 20 minutes ago is later than now minus 30
                // minutes, so it is refused.
                if(lastAd > DateTime.Now.AddMinutes(-AdsInterval))
                {
                    Debug.Log("Not allowed to show ad: Last ad seen less than minutes " + AdsInterval + " ago.");
                    return false;
                }
            }
        }

        // Per day limit
        DateTime date = DateTime.Now;
        // The day key joins year, month and day without padding; AdSeen builds the key the same
        // way, so both read and write the same counter.
        string key = "AdsCount_" + date.Year + "" + date.Month + "" + date.Day;
        int adCount = PlayerPrefs.GetInt(key, 0);
        if (adCount >= AdsPerDay)
        {
            Debug.Log("Not allowed to show ad: " + adCount + " ads seen today, " + AdsPerDay + " allowed.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Records the current time in ticks for the interval check and adds one to today's counter
    /// used by AllowAd.
    /// </summary>
    public static void AdSeen()
    {
        PlayerPrefs.SetString("LastAdSeen", DateTime.Now.Ticks + "");
        DateTime date = DateTime.Now;
        string key = "AdsCount_" + date.Year + "" + date.Month + "" + date.Day;
        PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key, 0) + 1);
    }

    /// <summary>
    /// Parses the full currency reply into the static fields, sets player flags, guitar state and
    /// item package timer, then updates location progress and star counts; it ends by marking the
    /// data as loaded and ready to draw.
    /// </summary>
    public void RenderCurrency(IDictionary dataObject)
    {
        // Missing or non-numeric values set these fields to 0, unlike parseUserLocationData, which
        // keeps old values for missing keys.
        long.TryParse("" + dataObject["backpacker_day"], out BackpackerDay);
        long.TryParse("" + dataObject["coins"], out Coins);
        long.TryParse("" + dataObject["tickets"], out Tickets);
        long.TryParse("" + dataObject["energy"], out Energy);
        long.TryParse("" + dataObject["max_energy"], out MaxEnergy);
        long.TryParse("" + dataObject["stars"], out Stars);
        long.TryParse("" + dataObject["facebook_requests"], out FacebookRequests);

        // ads count
        int.TryParse("" + dataObject["seen_videos_today"], out SeenVideosToday);

        int.TryParse("" + dataObject["ads_per_day"], out AdsPerDay);
        int.TryParse("" + dataObject["ads_interval"], out AdsInterval);

        // int.Parse throws if the value is missing or not an integer, unlike the TryParse calls
        // above.
        Player.HasSunItem = int.Parse("" + dataObject["has_sun_item"]) == 1;
        Player.HasRainItem = int.Parse("" + dataObject["has_rain_item"]) == 1;
        Player.HasSnowItem = int.Parse("" + dataObject["has_snow_item"]) == 1;

        long lastGuitarStart = 0;
        long.TryParse("" + dataObject["last_guitar_start"], out lastGuitarStart);
        long nextGuitarClaim = 0;
        long.TryParse("" + dataObject["next_guitar_claim"], out nextGuitarClaim);
        long nextGuitarClaimLeft = 0;
        long.TryParse("" + dataObject["next_guitar_claim_left"], out nextGuitarClaimLeft);
        // Guitar progress is how much of the wait has passed, e.g. start 1000, claim at 1600 and
        // 150 left gives 1 - 150/600 = 0.75; a total of 0 or less leaves the rate at 0.
        long guitarTotal = nextGuitarClaim - lastGuitarStart;
        int guitarLevel = 1;
        int.TryParse("" + dataObject["guitar_level"], out guitarLevel);

        float fillRate = 0;
        if (guitarTotal > 0)
        {
            fillRate = 1 - ((float)nextGuitarClaimLeft / guitarTotal);
        }
        GuitarPinpointScript.SetValues(guitarLevel, fillRate);

        int.TryParse("" + dataObject["backpack_capacity"], out BackpackCapacity);
        int.TryParse("" + dataObject["owned_items_size"], out OwnedItemsSize);
        BackpackFillRate = (float)OwnedItemsSize/BackpackCapacity;

        // A null id means there is no next backpack, stored as 0.
        if (dataObject["next_backpack_id"] != null)
        {
            long.TryParse("" + dataObject["next_backpack_id"], out NextBackpackId);
        }
        else
        {
            NextBackpackId = 0;
        }
        int.TryParse("" + dataObject["energy_items"], out EnergyItems);
        long.TryParse("" + dataObject["energy_item_id"], out EnergyItemId);
        EnergyItemImageUrl = "" + dataObject["energy_item_image_url"];
        BackpackImageUrl = "" + dataObject["backpack_image_url"];

        // Setting these flags makes the next Update redraw the HUD with the values parsed here.
        Initiated = true;
        ShouldRefresh = true;

        // Only the string "1" means night; any other value, including a missing key, gives day.
        string isNightString = "" + dataObject["is_night"];
        Player.timeStatus = isNightString.Equals("1") ? DayTime.Night : DayTime.Day;

        // set up pinpoint mark for guitar if not set up already
        if (PinPointManager.Instance == null)
        {
            PinPointManager.Init(Player.currentCityId);
        }

        // item package
        double itemPackageTimeLeft = 0;
        double.TryParse("" + dataObject["item_package_time_left"], out itemPackageTimeLeft);

        // Goes through the static Instance, which Start sets, to reach the scene's package button.
        if (Instance.ItemsPackageButton != null)
        {
            Instance.ItemsPackageButton.SetButton(itemPackageTimeLeft);
        }

        // location stars and souvenirs
        parseUserLocationData(dataObject);

        // Loading is cleared only after the location data and star counts are updated too.
        Loading = false;
    }

    /// <summary>
    /// Creates the location record on first use, then copies each field present in the reply; keys
    /// that are absent leave the earlier value in place. It finishes by recounting stars and
    /// souvenirs.
    /// </summary>
    private void parseUserLocationData(IDictionary dataObject)
    {
        if (UserLocationData == null)
        {
            UserLocationData = new UserLocation();
        }

        // The null check keeps the last known value when the server omits a field.
        if (dataObject["user_location_single_questions"] != null) {
            int.TryParse("" + dataObject["user_location_single_questions"], out UserLocationData.SingleQuestions);
        }
        if (dataObject["user_location_job_chain_jobs"] != null) {
            int.TryParse("" + dataObject["user_location_job_chain_jobs"], out UserLocationData.JobChainJobs);
        }
        if (dataObject["user_location_jobs"] != null) {
            int.TryParse("" + dataObject["user_location_jobs"], out UserLocationData.Jobs);
        }
        if (dataObject["user_location_days"] != null) {
            int.TryParse("" + dataObject["user_location_days"], out UserLocationData.Days);
        }
        if (dataObject["user_location_earned"] != null) {
            long.TryParse("" + dataObject["user_location_earned"], out UserLocationData.Earned);
        }
        if (dataObject["user_location_spent"] != null) {
            long.TryParse("" + dataObject["user_location_spent"], out UserLocationData.Spent);
        }
        if (dataObject["user_location_guitar_tickets"] != null) {
            long.TryParse("" + dataObject["user_location_guitar_tickets"], out UserLocationData.GuitarTickets);
        }
        if (dataObject["user_location_street"] != null) {
            long.TryParse("" + dataObject["user_location_street"], out UserLocationData.StreetSleeps);
        }
        if (dataObject["user_location_hotel_1"] != null) {
            long.TryParse("" + dataObject["user_location_hotel_1"], out UserLocationData.Hotel1Sleeps);
        }
        if (dataObject["user_location_hotel_3"] != null) {
            long.TryParse("" + dataObject["user_location_hotel_3"], out UserLocationData.Hotel3Sleeps);
        }
        if (dataObject["user_location_hotel_5"] != null) {
            long.TryParse("" + dataObject["user_location_hotel_5"], out UserLocationData.Hotel5Sleeps);
        }

        // Souvenir and claimed flags are true only when the value parses to 1.
        if (dataObject["user_location_souvenir_1"] != null) {
            UserLocationData.Souvenir1 = int.Parse("" + dataObject["user_location_souvenir_1"]) == 1;
        }
        if (dataObject["user_location_souvenir_2"] != null) {
            UserLocationData.Souvenir2 = int.Parse("" + dataObject["user_location_souvenir_2"]) == 1;
        }
        if (dataObject["user_location_souvenir_3"] != null) {
            UserLocationData.Souvenir3 = int.Parse("" + dataObject["user_location_souvenir_3"]) == 1;
        }
        
        if (dataObject["user_location_souvenir_1_claimed"] != null) {
            UserLocationData.Souvenir1Claimed = int.Parse("" + dataObject["user_location_souvenir_1_claimed"]) == 1;
        }
        if (dataObject["user_location_souvenir_2_claimed"] != null) {
            UserLocationData.Souvenir2Claimed = int.Parse("" + dataObject["user_location_souvenir_2_claimed"]) == 1;
        }
        if (dataObject["user_location_souvenir_3_claimed"] != null) {
            UserLocationData.Souvenir3Claimed = int.Parse("" + dataObject["user_location_souvenir_3_claimed"]) == 1;
        }

        if (dataObject["user_location_custom_star_1"] != null) {
            int.TryParse("" + dataObject["user_location_custom_star_1"], out UserLocationData.CustomStar1);
        }
        if (dataObject["user_location_custom_star_2"] != null) {
            int.TryParse("" + dataObject["user_location_custom_star_2"], out UserLocationData.CustomStar2);
        }
        if (dataObject["user_location_custom_star_3"] != null) {
            int.TryParse("" + dataObject["user_location_custom_star_3"], out UserLocationData.CustomStar3);
        }
        if (dataObject["user_location_custom_star_4"] != null) {
            int.TryParse("" + dataObject["user_location_custom_star_4"], out UserLocationData.CustomStar4);
        }

        if (dataObject["user_location_star1_claimed"] != null) {
            UserLocationData.Star1Claimed = int.Parse("" + dataObject["user_location_star1_claimed"]) == 1;
        }
        if (dataObject["user_location_star2_claimed"] != null) {
            UserLocationData.Star2Claimed = int.Parse("" + dataObject["user_location_star2_claimed"]) == 1;
        }
        if (dataObject["user_location_star3_claimed"] != null) {
            UserLocationData.Star3Claimed = int.Parse("" + dataObject["user_location_star3_claimed"]) == 1;
        }
        if (dataObject["user_location_star4_claimed"] != null) {
            UserLocationData.Star4Claimed = int.Parse("" + dataObject["user_location_star4_claimed"]) == 1;
        }

        // Runs after all counters are copied, so the star counts use this reply's values.
        CheckStars();
    }

    /// <summary>
    /// Shows the coin rain and plays the coin stack's removal animation, then hides the rain after
    /// two seconds.
    /// </summary>
    public IEnumerator RainCoins()
    {
        CoinsRain.gameObject.SetActive(true);
        coinStackObject.GetComponent<Animator>().SetTrigger("RemoveCoins");
        yield return Yielders.Get(2.0f);
        CoinsRain.gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks data as loading and fetches fresh values; animate decides whether the following redraw
    /// counts up the numbers.
    /// </summary>
    public  void Refresh(bool animate = false)
    {
        Loading = true;
        ShouldAnimate = animate;
        StartCoroutine(updateCurrency());
    }

    public void SetBackpack(string backpackName)
    {
        BackpackerBag.LoadImage(backpackName);
    }

    /// <summary>
    /// Posts a coin change to the server without touching Coins locally; a reply triggers an
    /// animated Refresh only when update is true and a manager exists. A zero change sends nothing.
    /// </summary>
    public static void AddCoins(int coinsValue, bool update = true)
    {
        if(coinsValue == 0)
        {
            return;
        }

        Dictionary<string, string> vars = new Dictionary<string, string>();
        vars.Add("c", "" + coinsValue);

        WwwManager.DoPost(WwwManager.API_URL + "add_coins.php", vars, results => 
        {
            if (results != null && Instance != null && update)
            {
                Instance.Refresh(true);
            }
        });
    }

    /// <summary>
    /// Changes Tickets at once so the balance is spent before the server replies, then undoes the
    /// change on any failure. For example, 10 tickets and a change of -3 give 7 at once; a reply
    /// with code 1 restores 10 and shows the missing amount.
    /// </summary>
    public static void AddTickets(int ticketsValue, bool update = true, Action<bool> callback = null)
    {
        if(ticketsValue == 0)
        {
            return;
        }
        // The local balance moves before the request, so every failure path below subtracts the
        // same value back.
        Tickets += ticketsValue;

        Dictionary<string, string> vars = new Dictionary<string, string>();
        vars.Add("t", "" + ticketsValue);

        WwwManager.DoPost(WwwManager.API_URL + "add_tickets.php", vars, results => 
        {
            if (results != null)
            {
                var json = (IDictionary)Json.Deserialize(results);
                if (json.Contains("success"))
                {
                    if ((bool)json["success"])
                    {
                        // Code 0 means the server accepted the change; code 1 means too few
                        // tickets, with the shortfall in "data".
                        int code = int.Parse("" + json["code"]);
                        if (code == 0)
                        {
                            if (Instance != null && update)
                            {
                                Instance.Refresh(true);
                            }
                            else if (Instance == null)
                            {
                                // Without a manager no refresh can run, so the server's ticket
                                // count is copied directly; with a manager and update false the
                                // local value is kept.
                                var resultData = (IDictionary)json["data"];
                                long.TryParse("" + resultData["tickets"], out Tickets);
                            }
                            
                            if (callback != null) {
                                callback(true);
                            }
                        }
                        else if (code == 1)
                        {
                            // Undoes the local change before showing the shortfall popup and
                            // reporting failure.
                            Tickets -= ticketsValue;
                            int amount = int.Parse("" + json["data"]);
                            ShowInsufficientTicketsPopUp(amount);
                            if (callback != null) {
                                callback(false);
                            }
                        }
                    }
                    else
                    {
                        // A false success flag, a reply without it, or no reply all undo the local
                        // change and report failure.
                        Tickets -= ticketsValue;
                        if (callback != null) {
                            callback(false);
                        }
                    }
                }
                else
                {
                    Tickets -= ticketsValue;
                    if (callback != null) {
                        callback(false);
                    }
                }
            }
            else
            {
                Tickets -= ticketsValue;
                if (callback != null) {
                    callback(false);
                }
            }
        });
    }

    /// <summary>
    /// Posts an energy change and, on any reply, refreshes with animation if a manager exists; the
    /// local Energy value changes only through that refresh.
    /// </summary>
    public static void AddEnergy(int energy)
    {
        if(energy == 0)
        {
            return;
        }

        Dictionary<string, string> vars = new Dictionary<string, string>();
        vars.Add("e", "" + energy);

        WwwManager.DoPost(WwwManager.API_URL + "add_energy.php", vars, results => 
        {
            if (results != null && Instance != null)
            {
                Instance.Refresh(true);
            }
        });
    }

    /// <summary>
    /// Shows the low-energy popup once when energy is 10 or less during the day.
    /// </summary>
    IEnumerator checkEnergyLow()
    {
        if (!HasShownEnergyLowPopUp && Player.timeStatus == DayTime.Day && Energy <= 10)
        {
            HasShownEnergyLowPopUp = true;
            PopupsManager.Instance.ShowPopup("EnergyLowPopup", true, true);
        }
        yield return null;
    }

    /// <summary>
    /// Stores the amount as a popup parameter before showing it, so the popup can read it; the
    /// parameter is stored even when there is no popup manager.
    /// </summary>
    public static void ShowInsufficientCoinsPopUp(long amount)
    {
        ParameterPassing.PutParameter("amount", "" + amount);
        if (PopupsManager.Instance != null)
        {
            PopupsManager.Instance.ShowPopup("NotEnoughCoinsPopup", true, true);
        }
    }

    public static void ShowInsufficientTicketsPopUp(long amount)
    {
        ParameterPassing.PutParameter("amount", "" + amount);
        if (PopupsManager.Instance != null)
        {
            PopupsManager.Instance.ShowPopup("NotEnoughTicketsPopup", true, true);
        }
    }
}
