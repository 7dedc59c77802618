/*
 * Tourist center scene setup. On wake it logs the view, sets the country code and clears the async
 * loading flag. On start it records the city id and shows any assigned tutorial after a delay.
 */
using System.Collections;
using UnityEngine;

public class TouristCenterController : MonoBehaviour
{
    public int cityId;
    public string cityName;
    public string countryCode;
    public GameObject Tutorial;

    public BoxCollider2D NewsPaperButton;


    void Awake()
    {
        GoogleAnalyticsManager.Instance.LogView("TouristCenter - " + cityName);
        CityController.CurrentCountryCode = countryCode;
        Player.isLoadingNewSceneASync = false;

        if (cityId == 6)
        {
            if (NewsPaperButton != null && cityId == 6)
            {
                NewsPaperButton.enabled = false;
            }

            // For city 6, the newspaper button starts disabled. If the job quiz is unlocked, the
            // button is enabled at once and the progress part is set to 1. Otherwise any part
            // above 1 is reset to 0.
            int roomeTouristCenterPart = PlayerPrefs.GetInt("ROME_TOURIST_CENTER_PART", 0);
            if (PlayerPrefs.GetInt("JOB_QUIZ_UNLOCKED", 0) == 0)
            {
                if(roomeTouristCenterPart > 1)
                    PlayerPrefs.SetInt("ROME_TOURIST_CENTER_PART", 0);
            }
            else
            {
                PlayerPrefs.SetInt("ROME_TOURIST_CENTER_PART", 1); 
                NewsPaperButton.enabled = true;
            }

        }
    }


    private void Start()
    {
        Player.currentCityId = cityId;

        if (Tutorial != null)
        {
            StartCoroutine(slowEnableTutorial());
        }
    }

    /// <summary>
    /// The tutorial appears after one second, and the newspaper button is enabled three seconds
    /// later for any city.
    /// </summary>
    private IEnumerator slowEnableTutorial()
    {
        yield return Yielders.Get(1f);
        Tutorial.SetActive(true);

        yield return Yielders.Get(3f);
        if (NewsPaperButton != null)
        {
            NewsPaperButton.enabled = true;
        }
    }
}
