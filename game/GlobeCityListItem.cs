/*
 * One row of the globe city list. SetCity fills in the name, gives even rows the alternate
 * background, and picks the icon and the star and progress markers from the city's state. A click
 * closes any open location popup, turns the globe to the matching pinpoint, hides the list and
 * stores the city id in Passport.ForceCityId.
 */
using System.Linq;
using UnityEngine;

public class GlobeCityListItem : MonoBehaviour
{
    public GlobeScript Globe;
    public GlobeCityListScript GlobeCityList;
    public SpriteRenderer Background;
    public Sprite AltBackground;
    public SpriteRenderer CityIcon;
    public Sprite CurrentIcon;
    public Sprite VisitedIcon;
    public Sprite NotVisitedIcon;
    public Sprite CompletedIcon;
    public Sprite LockedIcon;
    public TMPro.TextMeshPro Name;
    public GameObject Star1Container;
    public GameObject Star2Container;
    public GameObject Star3Container;
    public GameObject Star4Container;
    public GameObject Progress25Container;
    public GameObject Progress50Container;
    public GameObject Progress75Container;
    public GameObject Progress100Container;

    public GlobeCityListCity City;

    private void Clicked()
    {
        if(GlobeLocationPopupScript.Instance != null && GlobeLocationPopupScript.Instance.CurrentPinpoint != null)
        {
            GlobeLocationPopupScript.Instance.Close();
        }

        // The row is matched to a globe location by id. If there is no match, or the match has no
        // pinpoint, the click only closes the popup.
        var location = Globe.GlobeLocations.FirstOrDefault(x => x.LocationId == City.CityId);
        if (location != null && location.Pinpoint != null)
        {
            location.Pinpoint.ShowMe(1);
            GlobeCityList.Toggle();
            Passport.ForceCityId = City.CityId;            
        }
    }

    public void SetCity(int i, GlobeCityListCity city)
    {
        this.City = city;
        Name.text = city.Name;
        
        // i is the row's position in the sorted list, so rows 0, 2 and 4 get the alternate sprite
        // while odd rows keep the template's sprite.
        if(i%2 == 0)
        {
            Background.sprite = AltBackground;
        }

        // Unvisited cities only get the locked or not-visited icon; stars and progress are shown
        // for visited cities alone.
        if (!city.Visited)
        {
            if (city.Locked)
            {
                CityIcon.sprite = LockedIcon;
            }
            else
            {
                CityIcon.sprite = NotVisitedIcon;
            }
        }
        else
        {
            // The current-city check comes before the completed check, so a current city with 4
            // stars still shows CurrentIcon.
            if (city.CityId == Player.currentCityId)
            {
                CityIcon.sprite = CurrentIcon;
            }
            else if (city.Stars == 4)
            {
                CityIcon.sprite = CompletedIcon;
            }
            else
            {
                CityIcon.sprite = VisitedIcon;
            }

            // One star container and one progress container are switched on. For example, 3 stars
            // activates Star3Container and Progress75Container, while 0 stars activates neither.
            switch(city.Stars)
            {
                case 1:
                    Star1Container.SetActive(true);
                    Progress25Container.SetActive(true);
                    break;
                case 2:
                    Star2Container.SetActive(true);
                    Progress50Container.SetActive(true);
                    break;
                case 3:
                    Star3Container.SetActive(true);
                    Progress75Container.SetActive(true);
                    break;
                case 4:
                    Star4Container.SetActive(true);
                    Progress100Container.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }
}
