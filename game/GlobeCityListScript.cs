/*
 * Builds the globe's city list panel and slides it in and out. SetCities turns raw city
 * dictionaries into GlobeCityListCity objects, sorts them, places copies of the row template below
 * each other diffY apart, and sets the scroll limit from the last row. Toggle slides the panel
 * sideways by Width, which is measured at Start. The animating flag blocks a new slide until the
 * current tween finishes, and Shown, the button icon and scrolling change only when a tween
 * completes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class GlobeCityListScript : MonoBehaviour
{
    public SpriteRenderer Measurerer;
    public float Width;
    private bool animating;
    public bool Shown;
    public SpriteRenderer ButtonIcon;
    public Sprite ButtonIconShowSprite;
    public Sprite ButtonIconHideSprite;

    public GameObject CityTemplate;
    public GameObject CitiesContainer;

    public float diffY;
    // Use this for initialization
    void Start ()
    {
        // Width comes from the measuring sprite's world-space bounds and is the distance each
        // slide moves.
        Width = Measurerer.bounds.size.x;
    }

    public void SetCities(IList cities)
    {
        IList<GlobeCityListCity> list = new List<GlobeCityListCity>();

        for (int i = 0; i < cities.Count; i++)
        {
            var city = (System.Collections.IDictionary)cities[i];
            var globeCity = new GlobeCityListCity();
            globeCity.SetCity(city);
            list.Add(globeCity);
        }

        // Sort order is the current city first, then visited before unvisited, more stars first,
        // unlocked before locked, and finally by name. Sorting a bool in descending order puts
        // true first.
        var currentCity = list.OrderByDescending(x => x.CityId == Player.currentCityId);
        var visitedCity = currentCity.ThenByDescending(x => x.Visited);
        var starsCity = visitedCity.ThenByDescending(x => x.Stars);
        var lockedCity = starsCity.ThenBy(x => x.Locked);
        var citiesByName = lockedCity.ThenBy(x => x.Name);

        float lastY = 0;
        var counter = 0;
        foreach (var city in citiesByName)
        {
            // Each copy sits diffY lower than the previous one, measured from the template's
            // position, so row 3 is 3 * diffY below the template. The same counter is passed to
            // SetCity for the row striping.
            GameObject cityObj = Instantiate(CityTemplate);
            cityObj.transform.parent = CitiesContainer.transform;
            cityObj.transform.localScale = Vector3.one;
            cityObj.transform.localPosition = new Vector3(CityTemplate.transform.localPosition.x, CityTemplate.transform.localPosition.y - (diffY * counter), CityTemplate.transform.localPosition.z);
            cityObj.GetComponent<GlobeCityListItem>().SetCity(counter, city);
            cityObj.SetActive(true);

            lastY = cityObj.transform.localPosition.y;

            counter++;
        }

        // lastY holds the last row's local y, negated to a positive depth. Example: template at y
        // 0, diffY 2 and 10 rows give lastY 18, so MaxScroll is 13 plus half a row's height. With
        // no cities lastY stays 0.
        lastY *= -1;
        CitiesContainer.GetComponent<ListScrollScript>().MaxScroll = (lastY - 5) + (CityTemplate.GetComponent<SpriteRenderer>().bounds.size.y / 2);
    }

	public void Toggle()
    {
        // Clicks during a running slide are ignored, so a single animation can flip Shown only
        // once.
        if (animating)
            return;

        if (Shown)
        {
            hide();
        }
        else
        {
            show();
        }
    }

    private void show()
    {
        if (animating)
            return;

        animating = true;
        // Showing slides left by Width over 0.3 seconds; hide slides right by the same amount.
        LeanTween.moveLocalX(gameObject, transform.localPosition.x - Width, .3f).setEase(LeanTweenType.easeInOutSine)
            .setOnComplete(() =>
            {
                animating = false;
                Shown = true;
                ButtonIcon.sprite = ButtonIconHideSprite;
                // Scrolling is turned on only after the panel has finished sliding in, and hide
                // turns it off after sliding out.
                CitiesContainer.GetComponent<ListScrollScript>().enabled = true;
            });
    }

    private void hide()
    {
        if (animating)
            return;

        animating = true;
        LeanTween.moveLocalX(gameObject, transform.localPosition.x + Width, .3f).setEase(LeanTweenType.easeInOutSine)
            .setOnComplete(() =>
            {
                animating = false;
                Shown = false;
                ButtonIcon.sprite = ButtonIconShowSprite;
                CitiesContainer.GetComponent<ListScrollScript>().enabled = false;
            });
    }
}
