/*
 * Profile page of the passport. Three boolean properties, Changed, PassportCreated and
 * FacebookConnected, keep their buttons in step: setting one swaps which button object is active,
 * and connecting Facebook also starts loading the profile picture. SetStars writes the localized
 * earned-of-total text and fills the progress bar, and IncreaseStars adds one star. ImageLoaded
 * hides the page again if it is not the passport's current page.
 */
using UnityEngine;
using System;
using MiniJSON;
using TMPro;
using P31RestKit;
using I2.Loc;

public class PassportMyProfilePage : PassportPage
{
    public Passport Passport;
    public PassportProfileImage ProfileImage;
    public TextMeshPro CityStarsText;
    public PassportStarProgressBar ProgressBar;
    public GameObject ProgressBarGreen;

    private int earned;
    private int total;
    /// <summary>
    /// Backing fields; assign through the properties below so the buttons stay matched.
    /// </summary>
    private bool changed;

    private bool passportCreated;
    private bool facebookConnected;

    public GameObject FacebookButton;
    public GameObject CreateButton;
    public GameObject UpdateButtons;
    public GameObject UpdateButtonSave;
    public GameObject UpdateButtonDisabled;

    public bool Changed
    {
        get
        {
            return changed;
        }
        set
        {
            changed = value;

            // True shows the save button and hides its disabled twin; false does the reverse.
            if (changed)
            {
                UpdateButtonDisabled.SetActive(false);
                UpdateButtonSave.SetActive(true);
            }
            else
            {
                UpdateButtonDisabled.SetActive(true);
                UpdateButtonSave.SetActive(false);
            }
        }
    }

    public bool PassportCreated
    {
        get
        {
            return passportCreated;
        }
        set
        {
            passportCreated = value;

            if (passportCreated)
            {
                CreateButton.SetActive(false);
                UpdateButtons.SetActive(true);
            }
            else
            {
                CreateButton.SetActive(true);
                UpdateButtons.SetActive(false);
            }
        }
    }

    public bool FacebookConnected
    {
        get
        {
            return facebookConnected;
        }
        set
        {
            facebookConnected = value;

            // Setting false only shows the Facebook button again; the profile image is left as it
            // is.
            if (facebookConnected)
            {
                ProfileImage.SetFacebook(Passport.FacebookUserId);
                FacebookButton.SetActive(false);
            }
            else
            {
                FacebookButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Callback from PassportProfileImage after the Facebook picture loads. It deactivates this
    /// page unless Passport.Pages[currentPage] is this page.
    /// </summary>
    public void ImageLoaded()
    {
        if (Passport.Pages[Passport.currentPage] != this)
        {
            gameObject.SetActive(false);
        }
    }

    public void SetStars(int earned, int total)
    {
        this.earned = earned;
        this.total = total;

        CityStarsText.text = ScriptLocalization.Get("Passport/PASSPORT_EARNED_STARS")
                .Replace("[0]", earned + "")
                .Replace("[1]", total + "");

        // The green fill and bar change only when earned is above zero; 3 of 12 sets capacity
        // 0.25.
        if(earned > 0)
        {
            ProgressBarGreen.SetActive(true);
            ProgressBar.SetCapacity((float) earned / (float) total);
        }
     }

    /// <summary>
    /// Keeps the stored total and redraws both the text and the bar.
    /// </summary>
    public void IncreaseStars()
    {
        SetStars(earned + 1, total);
    }
}
