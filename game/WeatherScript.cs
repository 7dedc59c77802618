/*
 * Drives the city's day and night display and its weather visuals. Update compares
 * Player.timeStatus with shownDayTime and calls makeNight or makeDay once per change. Those start
 * the sunset or sunrise coroutines and, after a weather roll, switch the icons and background
 * layers. SetWeather maps a weather string to Player.weather and stores a weather item id.
 * makeDay, or the roll after sunrise, hands a positive id to SuggestedWeatherItem.LoadItem and
 * clears it to -1, so each id is offered once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WeatherScript : MonoBehaviour
{

    //script control weather in city like: Sun, rain, snow and cloud
    public static WeatherScript Instance;

    public SuggestedWeatherItem SuggestedWeatherItem;

    public GameObject NightIcon;

    public GameObject NightOverlay;

    public GameObject SunriseObject;

    public GameObject SunsetObject;

    public GameObject WeatherIcon;

    public GameObject SunIcon;

    public GameObject CloudIcon;

    public GameObject RainIcon;

    public GameObject SnowIcon;

    public AudioSource soundRain;

    /// <summary>
    /// What the scene currently displays. It starts as NONE, so the first frame with a Day or Night
    /// status triggers a switch.
    /// </summary>
    public DayTime shownDayTime = DayTime.NONE;

    /// <summary>
    /// The overlay's authored alpha, captured in Start; night fades up to it and day fades down
    /// from it.
    /// </summary>
    private float maxAlphaValueNight;

    /// <summary>
    /// A positive value is an item id waiting to be offered by makeDay; -1 means none.
    /// </summary>
    private long weatherItem;

    public void ResetWeatherItem()
    {
        weatherItem = -1;
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        // The alpha must be read before it is zeroed below, or the night maximum would be lost.
        maxAlphaValueNight = NightOverlay.GetComponent<SpriteRenderer>().color.a;
        Color NightAlphaColor = NightOverlay.GetComponent<SpriteRenderer>().color;
        NightAlphaColor.a = 0;
        NightOverlay.GetComponent<SpriteRenderer>().color = NightAlphaColor;

        // The overlay starts invisible; fadeInNight animates this component up.
        NightOverlay.AddComponent<AlphaScript>().alpha = 0;

        // Sun and moon start hidden
        SunsetObject.SetActive(false);
        SunriseObject.SetActive(false);
    }

    void Clicked()
    {
        SceneLoadingScript.Load("GlobeScene", false);
    }

    /// <summary>
    /// Matching is exact and case-sensitive, so any other string, such as "fog" or "Rain", falls
    /// back to Sun. The item id is only stored here and offered later by makeDay.
    /// </summary>
    public void SetWeather(string weather, long weatherItem, float weatherFactor)
    {
        Player.WeatherEnergyFactor = weatherFactor;
        if (weather.Equals("sun"))
            Player.weather = WeatherTypes.Sun;
        else if (weather.Equals("cloud"))
            Player.weather = WeatherTypes.Cloud;
        else if (weather.Equals("rain"))
            Player.weather = WeatherTypes.Rain;
        else if (weather.Equals("snow"))
            Player.weather = WeatherTypes.Snow;
        else
            Player.weather = WeatherTypes.Sun;

        activateWeather(Player.weather);

        SunIcon.SetActive(Player.weather.Equals(WeatherTypes.Sun));
        CloudIcon.SetActive(Player.weather.Equals(WeatherTypes.Cloud));
        RainIcon.SetActive(Player.weather.Equals(WeatherTypes.Rain));
        SnowIcon.SetActive(Player.weather.Equals(WeatherTypes.Snow));

        this.WeatherIcon.GetComponent<AlphaScript>().Animate(0, 1, 1f);
        this.weatherItem = weatherItem;
    }

    void Update()
    {       
        // Night is checked first, and each branch runs once per change because makeNight and
        // makeDay update shownDayTime.
        if (shownDayTime != DayTime.Night && Player.timeStatus == DayTime.Night)
        {
            makeNight();
            if(CityController.Instance != null && CityController.Instance.Tutorial != null)
            {
                CityController.Instance.Tutorial.Refresh();
            }
        }
        else if (shownDayTime != DayTime.Day && Player.timeStatus == DayTime.Day)
        {
            // Don't allow day time if popups are open
            if(PopupsManager.Instance != null && PopupsManager.Instance.Popups != null && PopupsManager.Instance.Popups.Count > 0)
            {
                // shownDayTime stays unchanged, so the switch to day is retried every frame until
                // the popups close.
                return;
            }

            makeDay();
            if (CityController.Instance != null && CityController.Instance.Tutorial != null)
            {
                CityController.Instance.Tutorial.Refresh();
            }
        }
    }

    public void makeDay()
    {
        //change background to day scene
        if (NightIcon.GetComponent<AlphaScript>().alpha == 1)
        {
            //animate the change
            NightIcon.GetComponent<AlphaScript>().Animate(1, 0, 1f);
        }
        else
        {
            NightIcon.GetComponent<AlphaScript>().alpha = 0;
        }
        // Started on every call; it does nothing while the overlay is inactive.
        this.StartCoroutine(fadeOutNight());

        // Update encounters
        if (shownDayTime == DayTime.Night)
        {
            if (EncountersManager.Instance != null)
            {
                EncountersManager.Instance.RefreshEncounters();
            }
            CurrencyManager.HasShownEnergyLowPopUp = false;
            if (PinPointManager.Instance != null && PinPointManager.Instance.PinPointsTime != DayTime.Day)
            {
                PinPointManager.Instance.TimeChanged(DayTime.Day);
            }
            Player.timeStatus = DayTime.Day;
            Player.hasShownEnergyLowPopUp = false;
        }

        // The stored id is consumed once; setting it to -1 stops later day switches from loading
        // it again.
        if (weatherItem > 0)
        {
            this.SuggestedWeatherItem.LoadItem(weatherItem);
            weatherItem = -1;
        }


        shownDayTime = DayTime.Day;
        Player.timeStatus = DayTime.Day;
    }

    public void makeNight()
    {

        // Update calls this only when shownDayTime is not Night, so from there this block always
        // runs; the weather roll and the state below run on every call.
        if (shownDayTime != DayTime.Night)
        {

            this.NightIcon.GetComponent<AlphaScript>().Animate(0, 1, 1f);
            this.WeatherIcon.GetComponent<AlphaScript>().Animate(1, 0, 1f);
            this.StartCoroutine(fadeInNight());
            if (shownDayTime == DayTime.Day)
            {
                Player.timeStatus = DayTime.Night;
                // Update encounters
                if (PinPointManager.Instance != null && PinPointManager.Instance.PinPointsTime != DayTime.Night)
                {
                    PinPointManager.Instance.TimeChanged(DayTime.Night);
                }

                            }
        }
        // At night the rolled weather changes only the background layers; the roll's item id is
        // ignored, and fadeInNight hides the icons.
        City.RollForWeather(Player.currentCityId, delegate (WeatherTypes weather, long weatherItem) { activateWeather(weather); });

        shownDayTime = DayTime.Night;
        Player.timeStatus = DayTime.Night;
    }

    /// <summary>
    /// The sunset slide starts at 0 s and lasts 1.8 s. At 0.4 s the sunset object fades out and the
    /// overlay fades up to maxAlphaValueNight, both over 1.2 s. At 2.4 s every weather icon is
    /// hidden.
    /// </summary>
    public IEnumerator fadeInNight()
    {
        this.NightOverlay.SetActive(true);
        StartCoroutine(SunsetAnimation());
        yield return Yielders.Get(0.4f);

        this.SunsetObject.GetComponent<AlphaScript>().Animate(1, 0, 1.2f);
        NightOverlay.GetComponent<AlphaScript>().Animate(0, maxAlphaValueNight, 1.2f);

        yield return Yielders.Get(2f);

        SunIcon.SetActive(false);
        CloudIcon.SetActive(false);
        RainIcon.SetActive(false);
        SnowIcon.SetActive(false);
    }

    public IEnumerator fadeOutNight()
    {

        // Runs only while the overlay is active, so the roll and the icon fade happen only after
        // fadeInNight has shown it.
        if (NightOverlay.activeInHierarchy)
        {
            this.StartCoroutine(SunriseAnimation());
            yield return Yielders.Get(0.4f);
            this.SunriseObject.GetComponent<AlphaScript>().Animate(1, 0, 1.2f);
            NightOverlay.GetComponent<AlphaScript>().Animate(maxAlphaValueNight, 0, 1.2f);

            City.RollForWeather(Player.currentCityId, delegate (WeatherTypes weather, long weatherItem)
            {
                // The icons follow Player.weather while the background layers use the callback's
                // weather argument.
                SunIcon.SetActive(Player.weather.Equals(WeatherTypes.Sun));
                CloudIcon.SetActive(Player.weather.Equals(WeatherTypes.Cloud));
                RainIcon.SetActive(Player.weather.Equals(WeatherTypes.Rain));
                SnowIcon.SetActive(Player.weather.Equals(WeatherTypes.Snow));

                this.WeatherIcon.GetComponent<AlphaScript>().Animate(0, 1, 1f);

                activateWeather(weather);

                // The parameter hides the field of the same name; the field itself is still
                // cleared to -1 below.
                if (weatherItem > 0)
                {
                    this.SuggestedWeatherItem.LoadItem(weatherItem);
                    this.weatherItem = -1;
                }

            });

            yield return Yielders.Get(4f);

            // The overlay is deactivated at 4.4 s, well after its fade ended at 1.6 s.
            NightOverlay.SetActive(false);
        }
        yield return null;
    }

    /// <summary>
    /// Slides local x from 40.1 to -6.5 over 1.8 seconds, taking y from the world position and z
    /// from the local one; at 0.9 s, x is 16.8. The object is hidden when done.
    /// </summary>
    public IEnumerator SunriseAnimation()
    {
        
        SunriseObject.SetActive(true);

        float startTime = Time.time;
        float sunriseTime = 1.8f;

        Vector3 startPosition = new Vector3(40.1f, SunriseObject.transform.position.y, SunriseObject.transform.localPosition.z);
        Vector3 endPosition = new Vector3(-6.5f, SunriseObject.transform.position.y, SunriseObject.transform.localPosition.z);
        SunriseObject.transform.localPosition = startPosition;
        
        while (Time.time < startTime + sunriseTime)
        {
            SunriseObject.transform.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime) / sunriseTime);
            yield return null;
        }

        SunriseObject.SetActive(false);
    }

    /// <summary>
    /// Slides local x from -33.3 to -1.4 over 1.8 seconds, reaching -17.35 at 0.9 s, then hides the
    /// object.
    /// </summary>
    public IEnumerator SunsetAnimation()
    {

        SunsetObject.SetActive(true);

        float startTime = Time.time;
        float sunsetTime = 1.8f;

        Vector3 startPosition = new Vector3(-33.3f, SunsetObject.transform.position.y, SunsetObject.transform.localPosition.z);

        Vector3 endPosition = new Vector3(-1.4f, SunsetObject.transform.position.y, SunsetObject.transform.localPosition.z);

        SunsetObject.transform.localPosition = startPosition;

        while (Time.time < startTime + sunsetTime)
        {
            SunsetObject.transform.localPosition = Vector3.Lerp(startPosition, endPosition, (Time.time - startTime) / sunsetTime);
            yield return null;
        }

        SunsetObject.SetActive(false);
    }

    /// <summary>
    /// Looks up the Weather object by name on every call and shows at most one of its three layers;
    /// sun has no layer, so all three go off. The rain sound plays only for rain.
    /// </summary>
    public void activateWeather(WeatherTypes weather)
    {
        GameObject weatherBackground = GameObject.Find("Weather");
        weatherBackground.transform.FindChild("RockyCloud").gameObject.SetActive(weather.Equals(WeatherTypes.Cloud));
        weatherBackground.transform.FindChild("RockyRain").gameObject.SetActive(weather.Equals(WeatherTypes.Rain));
        weatherBackground.transform.FindChild("RockySnow").gameObject.SetActive(weather.Equals(WeatherTypes.Snow));

        if (weather.Equals(WeatherTypes.Rain))
        {
            soundRain.Play();
        }
        else
        {
            soundRain.Stop();
        }
    }

}
