/*
 * Polls unclaimed stars and souvenirs every 60 frames to drive a passport badge. A new star is
 * animated once and afterwards shown still. The badge shows the combined count with a glow, and
 * its animator opens or closes when visibility flips. HaveShownNewStar is static, so the animation
 * plays once across instances until the star count drops to zero.
 */
using UnityEngine;
using TMPro;

public class PassportNotifications : MonoBehaviour
{
    public TextMeshPro Text;
    
    public Animator Animator;
    
    public GameObject GlowSystem;
    
    public GameObject GlowIcon;

    public PassportNewCityStar NewCityStar;

	private bool visible;

    public static bool HaveShownNewStar;
    
    /// <summary>
    /// Starting at -1 makes the first poll differ from any count of 0 or more, so the badge is
    /// refreshed.
    /// </summary>
    private long lastCountStars = -1;
    private long lastCountSouvernis = -1;
    
    void Update ()
    {
        if (Time.frameCount % 60 == 0)
        {
            var starCount = CurrencyManager.UnclaimedStars;
            var souvernisCount = CurrencyManager.UnclaimedSouvenirs;
            if (lastCountStars != starCount)
            {
                if (starCount > 0)
                {
                    if (!HaveShownNewStar)
                    {
                        HaveShownNewStar = true;
                        StartCoroutine(NewCityStar.AnimateStar());
                    }
                    else if (!NewCityStar.gameObject.activeInHierarchy)
                    {
                        NewCityStar.ShowStillStar();
                    }
                }
            }
            else if (starCount < 1 && HaveShownNewStar)
            {
                NewCityStar.HideStar();
                HaveShownNewStar = false;
            }
            
            if (lastCountStars != starCount || lastCountSouvernis != souvernisCount)
            {
                if (starCount > 0 || souvernisCount > 0)
                {
                    GlowSystem.SetActive(true);
                    GlowIcon.SetActive(true);
                    Text.text = "" + (starCount + souvernisCount);
                    if (!visible)
                    {
                        visible = !visible;
                        Animator.enabled = true;
                        Animator.SetBool("close", false);
                    }
                }
                else
                {
                    GlowSystem.SetActive(false);
                    GlowIcon.SetActive(false);
                    if (visible)
                    {
                        visible = !visible;
                        Animator.SetBool("close", true);
                    }
                }
                
                lastCountStars = starCount;
                lastCountSouvernis = souvernisCount;
            }
        }
    }
}
