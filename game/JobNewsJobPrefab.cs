/*
 * Shows one job offer in the newspaper and runs its application flow. SetJob must come first: it
 * stores the Job and popup position that Clicked and Apply read, and fills in the title, type
 * icon, call-again price and diploma row. A click either shows a warning (missing chain
 * experience, or a job already active) or opens the detail popup, passing it the job and this
 * prefab. Apply rolls a failure chance, marks the controller busy on success, posts to the server
 * and switches the controller to its phone page with the outcome. Failed calls are stored per day
 * in PlayerPrefs, and CallAgain retries them for tickets by running Apply again.
 */
using System;
using UnityEngine;
using TMPro;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class JobNewsJobPrefab : MonoBehaviour
{
    public JobNewsController Controller;
    public Sprite JobGameSprite, JobQuizSprite;
    public TextMeshPro JobTitle;
    public SpriteRenderer JobTypeImage;
    public JobNewsJobDiplomas Diplomas;
    public JobNewsJobPopup JobDetailPopup;
    public JobNewsJobCallAgainButton CallAgainButton;
    public TextMeshPro CallAgainPrice;

    [Header("Borders & Marks")]
    public GameObject GrayFrame;
    public GameObject GreenFrame, RedFrame;
    public GameObject GreenMarksContainer, RedMarksContainer;

    // Private
    private Job job;
    /// <summary>
    /// Where the detail popup is placed once the first-time placement no longer applies; set by
    /// SetJob.
    /// </summary>
    private Vector3 popupPosition;

    // Public
    public bool CallFailed;

    // -----------------------------

    // Defines Job prefab data
    public void SetJob(Job jobObject, Vector3 popupPosition)
    {
        job = jobObject;
        this.popupPosition = popupPosition;

        JobTitle.text = jobObject.getName();
        // Jobs whose scene is named "Question" get the quiz icon, and every other scene gets the
        // game icon.
        JobTypeImage.sprite = jobObject.SceneName.Equals("Question") ? JobQuizSprite : JobGameSprite;
        // Concatenating with an empty string turns the price into text.
        CallAgainPrice.text = Controller.CallAgainPrice + string.Empty;

        // The chain flag is true for any positive chain id, and the last argument is true while
        // the job has been applied for but not yet played.
        Diplomas.Set(job.JobLevel, job.JobPlayedBefore, job.DiplomaSuccess, job.JobChainId > 0, job.JobChainJob1Played, job.JobChainJob2Played, job.JobChainJob3Played, job.JobChainJob1Success, job.JobChainJob2Success, job.JobChainJob3Success, (job.Applied && !job.Played));
    }

    public void Clicked()
    {
        // Once a call has failed, taps on this job are ignored.
        if (CallFailed) return;
        if (job.JobChainId > 0)
        {
            // && binds tighter than ||, so a level-3 chain job needs the level-2 job succeeded and
            // a level-2 job needs the level-1 job succeeded, while level 1 always passes.
            if (job.JobLevel == 3 && !job.JobChainJob2Success || job.JobLevel == 2 && !job.JobChainJob1Success)
            {
                // The "[0]" placeholder in the text is replaced with the name of the chain job the
                // player must succeed at first.
                TextPopupScript.Show(I2.Loc.ScriptLocalization.Get("Newspaper/NEWSPAPER_NO_EXPERIENCE_TITLE"), I2.Loc.ScriptLocalization.Get("Newspaper/NEWSPAPER_NO_EXPERIENCE_TEXT").Replace("[0]", job.JobLevel == 3 ? job.JobChainJob2Name : (job.JobLevel == 2 ? job.JobChainJob1Name : string.Empty)), I2.Loc.ScriptLocalization.Get("Common texts/COMMON_OK"), delegate { }, null);
                return;
            }
        }

        // A job that has already been applied for does nothing on click.
        if (!job.Applied)
        {
            AudioHandler.Instance.PlaySecondaryButton();
            if (!Controller.HasActiveJob)
            {
                // Check if first time show popup open
                if (PlayerPrefs.GetInt("JOB_NEWS_POPUP_SHOWN") == 0)
                {
                    JobDetailPopup.transform.localPosition = new Vector3(4f, 0f, -2f);
                }
                else
                {
                    JobDetailPopup.transform.localPosition = popupPosition;
                }
                JobDetailPopup.Show(job, this);
            }
            else
            {
                TextPopupScript.Show(I2.Loc.ScriptLocalization.Get("Newspaper/JOB_NEWSPAPER_HAS_JOB_TITLE"), I2.Loc.ScriptLocalization.Get("Newspaper/JOB_NEWSPAPER_HAS_JOB_TEXT"), I2.Loc.ScriptLocalization.Get("Common texts/COMMON_OK"), delegate { }, null);
            }
        }
    }

    // Applies for this Job item
    public void Apply()
    {
        if (!job.Applied)
        {
            // Do server call
            Dictionary<string, string> vars = new Dictionary<string, string>();
            // The server identifies the job by the "j" field, which holds its id as text.
            vars.Add("j", string.Empty + job.JobId);

            // Calculate chance

            float chance = 0;
            // chance is the probability that the call fails: for chain jobs it rises with level,
            // and for other jobs it rises with search pressure.
            if(job.JobChainId > 0)
            {
                if (job.JobLevel == 3) chance = 0.75f;
                else if (job.JobLevel == 2) chance = 0.50f;
                else chance = 0.20f;
            } else
            {
                if (job.SearchPreassure == 3) chance = 0.65f;
                else if (job.SearchPreassure == 2) chance = 0.40f;
                else chance = 0.20f;
            }
            // Calculate part of chance that has been got
            float randomValue = UnityEngine.Random.value;
            // Early days soften the roll: day 1 or below never fails, days 2–3 use a third of the
            // chance and days 4–5 use half. For example, a non-chain job with pressure 3 on day 4
            // gives 0.65 / 2 = 0.325, so any draw from 0.325 up succeeds.
            if (CurrencyManager.BackpackerDay <= 1) chance = 0f;
            else if (CurrencyManager.BackpackerDay <= 3) chance /= 3f;
            else if (CurrencyManager.BackpackerDay <= 5) chance /= 2f;

            // Random.value lies in [0, 1], so a chance of 0 always succeeds.
            bool success = randomValue >= chance;
            if (success)
            {
                // The active flag is raised before the server answers. Clicked, SetCallFailed and
                // CallAgain check this flag to block further applications.
                Controller.HasActiveJob = true;

                // Mark job active
                WwwManager.DoPost(WwwManager.API_URL + "apply_to_job.php", vars, delegate (string results)
                {
                    if (results != null)
                    {
                        var dict = Json.Deserialize(results) as IDictionary;
                        // A null result, or a missing or false success flag, leaves the unlock
                        // keys untouched.
                        if (dict["success"] == null || !(bool)dict["success"]) return;

                        // Unlock connected sections
                        PlayerPrefs.SetInt("JOB_QUIZ_UNLOCKED", 1);
                        PlayerPrefs.SetInt("JOB_GAME_UNLOCKED", 1);
                        PlayerPrefs.SetInt("NEWSPAPER_UNLOCKED", 1);
                    }
                }, false);

            }

            // Switch page to phone
            Controller.SwitchToPhone(success);

            // The failure key combines the current day and the job id, and CallAgain deletes the
            // same key before retrying.
            if (!success)
            {
                // Mark failed
                PlayerPrefs.SetInt("JobCallFailed_" + CurrencyManager.BackpackerDay + "_" + job.JobId, 1);
                // Show it
                StartCoroutine(slowSetCallFailed());
            }
            else
            {
                // After a successful call, any red frame, marks or call-again button left from an
                // earlier failure are cleared.
                StartCoroutine(slowHideCallAgain());
            }
        }
    }

    /// <summary>
    /// Each mark container needs at least one child: the int form of Random.Range excludes its
    /// upper bound, so it picks an index from 0 to childCount − 1.
    /// </summary>
    public void SetCompleted()
    {
        // Show green frames
        GreenFrame.SetActive(true);

        // Pick one green mark to show
        GreenMarksContainer.transform.GetChild(UnityEngine.Random.Range(0, GreenMarksContainer.transform.childCount)).gameObject.SetActive(true);
    }

    /// <summary>
    /// Works like SetCompleted, but shows the red frame and a random red mark.
    /// </summary>
    public void SetFailed()
    {
        RedFrame.SetActive(true);
        RedMarksContainer.transform.GetChild(UnityEngine.Random.Range(0, RedMarksContainer.transform.childCount)).gameObject.SetActive(true);
    }

    IEnumerator slowSetCallFailed()
    {
        // The flag is set at once, so taps during the half-second delay are already ignored; the
        // frame only appears after the delay.
        CallFailed = true;
        yield return Yielders.Get(0.5f);
        SetCallFailed();
    }

    IEnumerator slowHideCallAgain()
    {
        yield return Yielders.Get(0.5f);

        // Every red mark is switched off, because the failure display turned on one random mark
        // and this code does not track which.
        RedFrame.SetActive(false);
        for (int a = 0; a < RedMarksContainer.transform.childCount; a++)
        {
            RedMarksContainer.transform.GetChild(a).gameObject.SetActive(false);
        }
        CallAgainButton.gameObject.SetActive(false);
    }

    // Set Call Failed frames and checks
    public void SetCallFailed()
    {
        CallFailed = true;
        // Checking the frame first stops a second random mark from being switched on when the
        // failure is already shown.
        if (!RedFrame.activeInHierarchy)
        {
            RedFrame.SetActive(true);
            RedMarksContainer.transform.GetChild(UnityEngine.Random.Range(0, RedMarksContainer.transform.childCount)).gameObject.SetActive(true);
        }
        // A retry is offered only while no other job is active. The button's click state is reset
        // so it can be pressed again, and the controller is flagged as having a rejected job.
        if (!Controller.HasActiveJob)
        {
            // Show call again button
            CallAgainButton.gameObject.SetActive(true);
            CallAgainButton.HasClicked = false;

            // Mark other "rejected"
            Controller.HasRejectedJob = true;
        }
    }

    // Calls to repeat failed call
    public void CallAgain()
    {
        // A retry costs CallAgainPrice tickets, passed as a negative amount. Only when the charge
        // succeeds is the failure record deleted and Apply run, and Apply draws a fresh random
        // roll.
        if (!Controller.HasActiveJob)
        {
            CurrencyManager.AddTickets(Controller.CallAgainPrice * -1, true, delegate (bool success)
            {
                if (success)
                {
                    // Hide icon
                    PlayerPrefs.DeleteKey("JobCallFailed_" + CurrencyManager.BackpackerDay + "_" + job.JobId);

                    // Apply
                    Apply();
                }
            });
        }
        else
        {
            TextPopupScript.Show(I2.Loc.ScriptLocalization.Get("Newspaper/JOB_NEWSPAPER_HAS_JOB_TITLE"), I2.Loc.ScriptLocalization.Get("Newspaper/JOB_NEWSPAPER_HAS_JOB_TEXT"), I2.Loc.ScriptLocalization.Get("Common texts/COMMON_OK"), delegate { }, null);
        }
    }

    // Set prefab job object already applied
    public void SetApplied()
    {
        GrayFrame.SetActive(true);
    }
}
