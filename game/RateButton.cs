/*
 * Drives a rating widget. Clicked toggles the animator's ShowStars flag. A star click stores the
 * rating for the current app version, highlights that many stars and opens an external store page
 * for ratings above 2. On start it restores the saved highlight and shows the social exclamation
 * mark only on the first run of this app version.
 */
using UnityEngine;

public class RateButton : MonoBehaviour
{
    private bool showingStars = false;
    private Animator starsAnimator;
    public GameObject RateStarsContainer;
    public GameObject[] Stars;
    private Color starDefaultColor;

    public GameObject SocialExclamationMark;

    void Start ()
    {
		if (PlayerPrefs.GetInt("SeenSocialPopup" + Application.version, 0) == 0) {
			SocialExclamationMark.SetActive(true);
		}
		PlayerPrefs.SetInt("SeenSocialPopup" + Application.version, 1);

        // The first star's starting color is used as the unhighlighted color for every star.
        starDefaultColor = Stars[0].GetComponent<SpriteRenderer>().color;

        starsAnimator = RateStarsContainer.gameObject.GetComponent<Animator>();

        if (PlayerPrefs.HasKey("APP_RATED" + Application.version))
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                // Stars before the saved rating are highlighted: a saved 3 lights indices 0 to 2.
                if (i < PlayerPrefs.GetInt("APP_RATED" + Application.version, 0))
                {
                    Stars[i].GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 255);
                }
                else
                {
                    Stars[i].GetComponent<SpriteRenderer>().color = starDefaultColor;
                }
            }
        }
    }
	
    void Update ()
    {
    }
    
    public void Clicked ()
    {
        if (!starsAnimator.GetBool("ShowStars"))
        {
            starsAnimator.SetBool("ShowStars", true);
        }
        else
        {
            starsAnimator.SetBool("ShowStars", false);
        }
    }

    public void RateStarClicked(int rateNumber)
    {
        PlayerPrefs.SetInt("APP_RATED" + Application.version, rateNumber);

        for (int i = 0; i < Stars.Length; i++)
        {
            if (i < rateNumber)
            {
                Stars[i].GetComponent<SpriteRenderer>().color = new Color(255, 255, 255, 255);
            }
            else
            {
                Stars[i].GetComponent<SpriteRenderer>().color = starDefaultColor;
            }
        }

        if (rateNumber > 2)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.ixsavel.backpacker");
        }
    }
}
