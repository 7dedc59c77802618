/*
 * Sets up a city scene. It records the city in Player, turns on every menu and unlock except in
 * city 6 when no login flag is set, then fetches the city data and hands each part to the weather,
 * currency, quest, sights, tickets and jobs managers. Once that data arrives, it may place
 * Facebook friends on walking people, offer an upgrade popup and log segment events once per
 * device. It also keeps a per-city question pool in PlayerPrefs, refreshes it from the server at
 * most every 900 seconds, and samples it by weight. Update asks about push notifications at most
 * once per run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using I2.Loc;
using UnityEngine;
using Object = System.Object;
using P31RestKit;
using Facebook.Unity;
using MiniJSON;

public class CityController : MonoBehaviour
{
    /// <summary>
    /// This is static and is only ever set to true here, so once any city has started it stays true
    /// for the rest of the run.
    /// </summary>
    public static bool HasSeenCity;

    public Sprite PostcardCityPrint;
    /// <summary>
    /// Because this is static, the push check in Update fires at most once per app run, across all
    /// city scenes.
    /// </summary>
    public static bool PushRegistered;

    /// <summary>
    /// Awake sets this, so the most recently woken city controller replaces any earlier one.
    /// </summary>
    public static CityController Instance;
    public string CountryCode;

    /// <summary>
    /// This id is sent to the server and is part of the PlayerPrefs keys for questions; Awake gives
    /// city 6 special handling.
    /// </summary>
    public int cityId = 6;
    /// <summary>
    /// This stays false until the city data reply succeeds, so OnApplicationFocus does not refresh
    /// activity or currency before the city has loaded.
    /// </summary>
    private bool initiated;
    public string sceneName;
    public TutorialScript Tutorial;

    /// <summary>
    /// GetQuestionId returns this. A default value, with QuestionId 0 and Weight 0, means no
    /// question was available.
    /// </summary>
    public struct SelectedQuestion
    {
        public long QuestionId;
        public long Weight;
    }

    /// <summary>
    /// This static cache is built from PlayerPrefs on the first GetQuestionId call and then reused
    /// as it is. loadQuestions updates only PlayerPrefs, and RemoveQuestionId trims both.
    /// </summary>
    public static Dictionary<long, int> LocationQuestions;

    private void OnApplicationFocus(bool hasFocus)
    {
        // The refresh runs only when focus comes back, and only after the city data has loaded.
        if (hasFocus && initiated)
        {
            if (BackpackerManager.Instance != null)
                BackpackerManager.Instance.LogActivity();
            if (CurrencyManager.Instance != null)
                CurrencyManager.Instance.Refresh();
        }
    }

    // Use this for initialization
    private void Awake()
    {
        // Instance and the Player city fields are set before loadCityData starts, because the
        // later callbacks read them; loadCityFriends, for example, sends Player.currentCityId.
        initiated = false;

        GoogleAnalyticsManager.Instance.LogView("City - " + sceneName);

        AudioHandler.Instance.Init();
        AudioHandler.Instance.StopMainThemeSound(0f);

        Instance = this;
        BackpackerManager.Init();
        Player.isLoadingNewSceneASync = false;
        Player.currentCityId = cityId;
        Player.currentCitySceneName = sceneName;

        // Every city except 6 always unlocks everything. City 6 does so only right after a login,
        // and clearing the flag makes that happen once per login.
        if (cityId != 6 || PlayerPrefs.GetInt("JUST_LOGGED_IN") == 1)
        {
            PlayerPrefs.SetInt("JUST_LOGGED_IN", 0);
            enableEverything();
        }

        // In city 6, if the quest has reached part 2 or beyond but was never shown, it is moved
        // back to part 1.
        if (cityId == 6 && PlayerPrefs.GetInt("QUEST_OPENED_PART") >= 2 &&
            PlayerPrefs.GetInt("QUEST_SHOWN") == 0)
            PlayerPrefs.SetInt("QUEST_OPENED_PART", 1);

        // The coroutine waits 0.2 seconds before it posts the city data request.
        StartCoroutine(loadCityData());
        CurrentCountryCode = CountryCode;
        Passport.ForceCityId = 0;

        BpSupersonicManager.Init();

    }

    private void ResetAppBadgeIcon()
    {
    }

    /// <summary>
    /// The question-refresh check below runs right after the post call returns, not after the city
    /// data reply, so it does not depend on that reply succeeding.
    /// </summary>
    private IEnumerator loadCityData()
    {
        yield return Yielders.Get(0.2f);


        var parameters = new Dictionary<string, string>
        {
            {"c", cityId.ToString()}
        };
        WwwManager.DoPost(WwwManager.API_URL + "get_city_data.php", parameters, delegate (string results)
        {
            if (results != null)
            {
                var result = (IDictionary)Json.Deserialize(results);

                // A null reply, unparsable JSON, or a "success" that is missing or false leaves
                // initiated false and renders nothing.
                if (result != null)
                {
                    var success = result.Contains("success") && (bool)result["success"];

                    if (success)
                    {
                        var data = (IDictionary)result["data"];
                        var weather = data["weather"] + "";
                        long weatherItemId = -1;
                        // TryParse writes 0 on failure, so a missing weather item reaches
                        // SetWeather as 0 rather than -1.
                        long.TryParse("" + data["weather_item"], out weatherItemId);

                        var weatherEnergyFactorText = "" + data["weather_energy_factor"];
                        // The invariant culture keeps a dot-decimal factor such as "1.5" parsing
                        // the same in every device locale.
                        var weatherEnergyFactor = float.Parse(weatherEnergyFactorText, NumberStyles.Any, CultureInfo.InvariantCulture);
                        WeatherScript.Instance.SetWeather(weather, weatherItemId, weatherEnergyFactor);

                        var stars = (IList)data["stars"];
                        CurrencyManager.Instance.SetStars(stars);

                        var currency = (IDictionary)data["currency"];
                        CurrencyManager.Instance.RenderCurrency(currency);

                        var quest = (IDictionary)data["quest"];
                        QuestManager.Instance.RenderQuest(quest);

                        var sights = (IList)data["sights"];
                        SightsManager.Instance.RenderSights(sights);

                        // Tickets are the only section checked for null here. The other sections
                        // are cast and passed on directly, and a missing key yields null from the
                        // dictionary indexer.
                        if (data["tickets"] != null)
                        {
                            var tickets = (IDictionary)data["tickets"];
                            TravelTicketsManager.Instance.RenderTicket(tickets, true);
                        }

                        var jobs = (IList)data["jobs"];
                        JobsManager.Instance.RenderJobs(jobs);

                        var location = (IDictionary)data["location"];
                        if (location != null)
                            Player.currentCityName = location["location_name"] + "";

                        IAPManager.Init();

                        // Friends are placed only once the passport menu is unlocked. Players who
                        // connected Facebook get real friends; everyone else gets one social
                        // pinpoint.
                        if (PlayerPrefs.GetInt("MENU_PASSPORT") == 1)
                        {
                            if (PlayerPrefs.GetInt("FBConnected") == 1)
                                StartCoroutine(slowLoadFriends());
                            else
                                showSocialFriend();
                        }

                        var appVersionsObject = (IDictionary)data["app_versions"];
                        StartCoroutine(handleAppVersionsObject(appVersionsObject));

                        if (data["segments"] != null)
                        {
                            var segments = (IList)data["segments"];
                            StartCoroutine(reportFbEvents(segments));
                        }

                        // TryParse writes straight into the static field, so a non-numeric value
                        // sets it to 0, while a missing key leaves the earlier value in place.
                        if (data["max_videos_per_day"] != null)
                            int.TryParse("" + data["max_videos_per_day"], out CurrencyManager.MaxVideosPerDay);

                        BackpackerManager.Instance.LogActivity();

                        // Only from this point does OnApplicationFocus refresh activity and
                        // currency.
                        initiated = true;
                    }
                }
            }
        });


        var loadInterval = 900; // 15 minutes in seconds
        // The time is whole seconds, DateTime.Now.Ticks divided by 10,000,000. Questions always
        // load when no timestamp is stored; otherwise they load once it is more than 900 seconds
        // old, so a stored 63800000000 triggers a reload after 63800000900.
        if (!PlayerPrefs.HasKey("LAST_QUESTION_LOAD_" + cityId) ||
            long.Parse(PlayerPrefs.GetString("LAST_QUESTION_LOAD_" + cityId, "0")) + loadInterval <
            DateTime.Now.Ticks / 10000000)
            loadQuestions();
    }

    /// <summary>
    /// Each segment is logged at most once per device, because its PlayerPrefs flag is set before
    /// logging. The loop yields one frame after each segment.
    /// </summary>
    private IEnumerator reportFbEvents(IList segments)
    {
        if (segments != null)
            for (var i = 0; i < segments.Count; i++)
            {
                var eventName = "" + segments[i];
                if (PlayerPrefs.GetInt("FB_EVENT_REPORTED_" + eventName) == 0)
                {
                    PlayerPrefs.SetInt("FB_EVENT_REPORTED_" + eventName, 1);
                    FB.LogAppEvent(eventName);
                }

                yield return null;
            }
    }

    private IEnumerator handleAppVersionsObject(IDictionary appVersionsObject)
    {
        // The coroutine polls every half second until the popup manager exists, then waits another
        // half second. The upgrade popup appears only if no other popup is open.
        while (PopupsManager.Instance == null)
            yield return Yielders.Get(0.5f);
        yield return Yielders.Get(0.5f);

        if (appVersionsObject != null)
            if (PopupsManager.Instance.Popups.Count == 0)
            {
                var newAndroidVersion = Application.version;
                if (appVersionsObject.Contains("android_version"))
                    newAndroidVersion = appVersionsObject["android_version"] + "";

                // The versions are compared as plain text, so any difference counts, whether
                // higher, lower or differently formatted. Each distinct server version prompts at
                // most once.
                if (Application.version != newAndroidVersion &&
                    PlayerPrefs.GetInt("SEEN_VERSION_POPUP_" + newAndroidVersion) == 0)
                {
                    PlayerPrefs.SetInt("SEEN_VERSION_POPUP_" + newAndroidVersion, 1);
                    PopupsManager.Instance.ShowPopup("UpgradeAppPopup");
                }
            }
    }

    /// <summary>
    /// Activates the app, polls every 0.5 seconds until the SDK is initialized, then connects and
    /// fetches friends. A failed connection or an empty friend list falls back to one social
    /// pinpoint.
    /// </summary>
    private IEnumerator slowLoadFriends()
    {
        FacebookMethods.ActivateApp();

        while (!FB.IsInitialized)
            yield return Yielders.Get(0.5f);

        Backpacker.ConnectToFacebook(delegate (bool success)
        {
            if (success)
            {
                Backpacker.GetFacebookFriends(delegate (string[] friends)
                {
                    if (friends != null && friends.Length > 0)
                        loadCityFriends(friends);
                    else
                        showSocialFriend();
                });
            }
            else
            {
                showSocialFriend();
            }
        }, FbConnectType.Unknown);
    }

    private void showSocialFriend()
    {
        var people = FindObjectsOfType<WalkingPersonScript>();
        // Ordering by a random key shuffles the people, and the first one without a Facebook
        // friend is chosen. If every person is taken, nothing happens.
        var freePerson = people.OrderBy(x => UnityEngine.Random.Range(0, 1000)).FirstOrDefault(x => !x.AssignedFacebook);
        if (freePerson != null)
            freePerson.SetSocialPinpoint();
    }

    private void loadCityFriends(string[] friends)
    {
        var parameters = new Dictionary<string, string>();
        // The friend ids are sent joined with commas. "i" carries Player.currentCityId, not this
        // instance's cityId field.
        if (friends != null)
            parameters.Add("f", string.Join(",", friends));
        parameters.Add("i", Player.currentCityId + "");
        WwwManager.DoPost(WwwManager.API_URL + "get_city_facebook_friends.php", parameters, delegate (string results)
        {
            if (results != null)
            {
                var result = (IDictionary)Json.Deserialize(results);
                var facebookFriends = (IList)result["data"];

                var people = FindObjectsOfType<WalkingPersonScript>();
                // Friends are matched in random order to free people of the same gender. Any
                // gender other than exactly "MALE" matches a non-male person, and friends with no
                // free match are skipped.
                if (people.Length > 0)
                {
                    for (var i = 0; i < facebookFriends.Count; i++)
                    {
                        var obj = (IDictionary)facebookFriends[i];
                        var gender = "" + obj["gender"];
                        var freePerson = people.OrderBy(x => UnityEngine.Random.Range(0, 1000))
                            .FirstOrDefault(x => !x.AssignedFacebook && x.IsMale == gender.Equals("MALE"));
                        if (freePerson != null)
                        {
                            var facebookId = "" + obj["facebook_id"];
                            var name = "" + obj["name"];
                            freePerson.SetFacebookFriend(facebookId, name);
                        }
                    }
                }

                // After the friends are placed, one more free person gets the social pinpoint, if
                // one is left.
                showSocialFriend();
            }
        });
    }

    /// <summary>
    /// The stored QUESTIONS_UPDATED_SINCE value for this city goes out as "lt"; it is "0" on the
    /// first request.
    /// </summary>
    private void loadQuestions()
    {
        var parameters = new Dictionary<string, string>();
        parameters.Add("i", cityId.ToString());
        parameters.Add("lt", PlayerPrefs.GetString("QUESTIONS_UPDATED_SINCE_" + cityId, "0"));

        WwwManager.DoPost(WwwManager.API_URL + "get_location_questions.php", parameters, delegate (string results)
        {
            if (results != null)
            {
                var result = (IDictionary)Json.Deserialize(results);

                if (result != null)
                {
                    var success = result.Contains("success") && (bool)result["success"];

                    if (success)
                    {
                        // The server's sql_now is saved so that the next request sends it back as
                        // "lt".
                        PlayerPrefs.SetString("QUESTIONS_UPDATED_SINCE_" + cityId, result["sql_now"] + "");
                        var val = PlayerPrefs.GetString("LOCATION_QUESTIONS_" + cityId, "{}");
                        var allQuestions = (IDictionary)Json.Deserialize(val);

                        var questions = (IDictionary)result["data"];
                        // New keys are added and existing ones are overwritten, so a merge never
                        // drops an entry; only RemoveQuestionId deletes one. Values are stored as
                        // text.
                        if (questions != null && questions.Count > 0)
                            foreach (var quesionKey in questions.Keys)
                            {
                                var key = quesionKey + "";
                                var questionValue = questions[key] + "";
                                if (!allQuestions.Contains(key))
                                    allQuestions.Add(key, questionValue);
                                else
                                    allQuestions[key] = questionValue;
                            }

                        val = Json.Serialize(allQuestions);
                        PlayerPrefs.SetString("LOCATION_QUESTIONS_" + cityId, val);
                    }
                }
            }
        });
    }

    /// <summary>
    /// Orders by weight times a random factor between 0.1 and 4 and takes the lowest score. With
    /// weights 1 and 10, the first scores 0.1 to 4 and the second 1 to 40, so the lower weight is
    /// picked far more often.
    /// </summary>
    public SelectedQuestion GetQuestionId()
    {
        var allQuestions = PlayerPrefs.GetString("LOCATION_QUESTIONS_" + cityId, "{}");

        if (allQuestions.Equals("{}"))
            return new SelectedQuestion();

        if (LocationQuestions == null)
        {
            LocationQuestions = new Dictionary<long, int>();
            var allQuestionsObj = (IDictionary)Json.Deserialize(allQuestions);
            // An empty stored object leaves the cache empty but non-null, so later calls skip this
            // block and FirstOrDefault returns id 0.
            if (allQuestionsObj.Count == 0)
                return new SelectedQuestion();

            // Keys and values are parsed as numbers, even though loadQuestions stores both as
            // strings.
            foreach (var key in allQuestionsObj.Keys)
                LocationQuestions.Add(long.Parse(key + ""), int.Parse(allQuestionsObj[key] + ""));
        }


        var list = LocationQuestions.OrderBy(x => x.Value * UnityEngine.Random.Range(0.1f, 4f));
        var first = list.FirstOrDefault();

        return new SelectedQuestion {QuestionId = first.Key, Weight = first.Value};
    }

    /// <summary>
    /// Removing the id from both the stored JSON and the cache keeps it from being picked again,
    /// until a later loadQuestions merge returns it.
    /// </summary>
    public void RemoveQuestionId(long questionId)
    {
        var allQuestions = PlayerPrefs.GetString("LOCATION_QUESTIONS_" + cityId, "{}");

        var allQuestionsObj = (IDictionary)Json.Deserialize(allQuestions);
        allQuestionsObj.Remove(questionId + "");

        if (LocationQuestions != null)
            LocationQuestions.Remove(questionId);

        allQuestions = Json.Serialize(allQuestionsObj);
        PlayerPrefs.SetString("LOCATION_QUESTIONS_" + cityId, allQuestions);
    }

    /// <summary>
    /// Sets every menu, tutorial-seen and unlock flag to 1 and then saves immediately, so the flags
    /// survive even if the app quits right after.
    /// </summary>
    private void enableEverything()
    {
        PlayerPrefs.SetInt("BLOCK_INTRO_TUTORIAL", 1);
        PlayerPrefs.SetInt("MENU_GLOBE", 1);
        PlayerPrefs.SetInt("MENU_POSTCARD", 1);
        PlayerPrefs.SetInt("MENU_STORE", 1);
        PlayerPrefs.SetInt("MENU_COINS", 1);
        PlayerPrefs.SetInt("MENU_ENERGY", 1);
        PlayerPrefs.SetInt("MENU_XP", 1);
        PlayerPrefs.SetInt("MENU_TICKETS", 1);
        PlayerPrefs.SetInt("MENU_WEATHER", 1);
        PlayerPrefs.SetInt("MENU_BACKPACK", 1);
        PlayerPrefs.SetInt("MENU_LETTER", 1);
        PlayerPrefs.SetInt("MENU_STARS", 1);
        PlayerPrefs.SetInt("MENU_SETTINGS", 1);
        PlayerPrefs.SetInt("MENU_PASSPORT", 1);

        PlayerPrefs.SetInt("PASSPORT_SWIPED", 1);
        PlayerPrefs.SetInt("CLAIMED_ACHIEVEMENTS", 1);
        PlayerPrefs.SetInt("SEEN_GUITAR", 1);
        PlayerPrefs.SetInt("GUITAR_UNLOCKED", 1);
        PlayerPrefs.SetInt("JOB_NEWS_POPUP_SHOWN", 1);


        PlayerPrefs.SetInt("TRY_ACCEPT_PUSH", 1);
        PlayerPrefs.SetInt("SEEN_PUSH_QUESTION", 1);
        PlayerPrefs.SetInt("VISITED_TRAVEL_CENTER", 1);
        PlayerPrefs.SetInt("ANSWERED_SINGLE_QUESTION", 1);
        PlayerPrefs.SetInt("SINGLEQUESTION_UNLOCKED", 1);
        PlayerPrefs.SetInt("JOB_QUIZ_UNLOCKED", 1);
        PlayerPrefs.SetInt("JOB_GAME_UNLOCKED", 1);
        PlayerPrefs.SetInt("TRAVEL_CENTER_UNLOCKED", 1);
        PlayerPrefs.SetInt("TOURIST_CENTER_UNLOCKED", 1);
        PlayerPrefs.SetInt("NEWSPAPER_UNLOCKED", 1);
        PlayerPrefs.SetInt("HOTEL_UNLOCKED", 1);
        PlayerPrefs.SetInt("SLEEP_ON_STREET_UNLOCKED", 1);
        PlayerPrefs.SetInt("SIGHT_UNLOCKED", 1);
        PlayerPrefs.SetInt("QUEST_UNLOCKED", 1);
        PlayerPrefs.SetInt("SEEN_SUGGESTED_ITEM", 1);

        PlayerPrefs.Save();
    }

    public static string CurrentCountryCode = null;

    private void Start()
    {
        ParametersManager.Init(this);

        if (!HasSeenCity)
            HasSeenCity = true;
    }

    private void Update()
    {
        // The check runs on every 60th frame. PushRegistered is set before the question is shown,
        // so a player who declines is not asked again in the same run.
        if (PushRegistered == false && Time.frameCount % 60 == 0 && PlayerPrefs.GetInt("TRY_ACCEPT_PUSH") == 1)
        {
            PushRegistered = true;

            // "Yes" stores notification setting 1 and registers with GCM; "no" stores 0.
            if (PlayerPrefs.GetInt("SEEN_PUSH_QUESTION") == 0)
            {
                PlayerPrefs.SetInt("SEEN_PUSH_QUESTION", 1);
                TextPopupScript.Show(ScriptLocalization.Get("Accept push/ACCEPT_PUSH_TITLE"),
                    ScriptLocalization.Get("Accept push/ACCEPT_PUSH_TEXT"),
                    ScriptLocalization.Get("Common texts/COMMON_YES"),
                    delegate
                    {
                        BackpackerManager.SetNotificationSetting(1);
                        if (GCMManager.Instance != null)
                            GCMManager.Instance.Register();
                    },
                    ScriptLocalization.Get("Common texts/COMMON_NO"),
                    delegate { BackpackerManager.SetNotificationSetting(0); });
            }
            else if (BackpackerManager.GetNotificationSetting() == 1)
            {
                // A player who has already been asked registers again on each run, but only if
                // they accepted notifications.
                if (GCMManager.Instance != null)
                    GCMManager.Instance.Register();
            }
        }
    }
}
