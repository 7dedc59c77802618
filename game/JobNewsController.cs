/*
 * Runs the job newspaper popup. Start reads the current city, and getJobs asks City.GetJobs for
 * the listing; its callback builds one job prefab per slot, marks each job as completed, failed,
 * applied or call-failed, and decides whether to offer a paid new newspaper. The newspaper panel
 * (Content) and the phone panel (JobCallContent) are swapped by clearing one animator's Show flag
 * and activating the other panel 0.7 s later. Both close paths dispose the native ad, hide a panel
 * and, after 0.4 s, destroy this object and unload the JobNewsPopup scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class JobNewsController : MonoBehaviour
{
    public long CityId = 0;
    public int CallAgainPrice = 0, NewPaperPrice = 0;
    public GameObject Content;
    public GameObject ScrollObject, JobsContainer, JobPrefab;
    public TextMeshPro NewspaperName;
    public Vector3[] JobPositions, JobPopupPositions;
    public GameObject JobCallContent, TutorialItem, NewNewspaperContainer;
    public TextMeshPro NewNewspaperPriceText;
    private IList<GameObject> jobObjects;
    public bool HasActiveJob = false;
    public bool HasRejectedJob = false;
    public bool InsideTouristCenter = false;

    /// <summary>
    /// Handed from ShowPopupInsideTouristCenter to the next popup's Start, which copies it into
    /// InsideTouristCenter and clears it so later openings default to false.
    /// </summary>
    public static bool OpenedInTouristCenter = false;

    public NewsPopupAd NewsAd;

    void Awake()
    {
        jobObjects = new List<GameObject>();
        TutorialItem.SetActive(false);
        JobCallContent.SetActive(false);
        Content.SetActive(false);
    }

    public static void ShowPopupInsideTouristCenter()
    {
        OpenedInTouristCenter = true;
        PopupsManager.Instance.ShowPopup("JobNewsPopup", true, true);
    }

    void Start()
    {
        InsideTouristCenter = OpenedInTouristCenter;
        OpenedInTouristCenter = false;
        CityId = Player.currentCityId;
        // A zero city id is replaced with a fixed one only in the editor; builds keep whatever
        // Player.currentCityId holds.
        if (Application.isEditor && CityId == 0L)
        {
            CityId = 7L;
        }
        Content.SetActive(true);
        Content.GetComponent<Animator>().SetBool("Show", true);
        StartCoroutine(getJobs());
    }

    /// <summary>
    /// NewPaperPrice is charged as a negative ticket amount, and the newspaper is swapped only when
    /// the callback reports success; clearing the rejected flag lets the new listing set it again.
    /// </summary>
    public void GetNewNewspaper()
    {
        CurrencyManager.AddTickets(NewPaperPrice * -1, true, (bool success) =>
        {
            if (success)
            {
                PlayerPrefs.SetInt("NEWSPAPER_KEY", 1);
                HasRejectedJob = false;
                Content.GetComponent<Animator>().SetBool("Show", false);
                StartCoroutine(getNewPaper());
            }
        });
    }

    /// <summary>
    /// Waits 0.7 s for the hide animation, then destroys the old job objects and empties the list,
    /// so the next listing fills the slots from the first position again.
    /// </summary>
    private IEnumerator getNewPaper()
    {
        yield return Yielders.Get(0.7f);
        NewNewspaperContainer.SetActive(false);
        foreach (GameObject go in jobObjects)
        {
            Destroy(go);
        }
        jobObjects.Clear();
        StartCoroutine(getJobs());
        Content.GetComponent<Animator>().SetBool("Show", true);
    }

    private IEnumerator getJobs()
    {
        yield return Yielders.Get(0.4f);
        // The callback can arrive after the popup is destroyed; Unity's overloaded == makes a
        // destroyed component compare equal to null, so the callback returns early.
        City.GetJobs(CityId, (string locationName, bool userHasActiveJob, int[] prices, IList<Job> jobs) =>
        {
            if (this == null)
            {
                print(this);
                return;
            }
            // A null job list destroys the popup instead of showing an empty newspaper.
            if (gameObject != null && jobs != null)
            {
                TutorialItem.SetActive(true); // Enable the tutorial for people that just finished the first job

                HasActiveJob = userHasActiveJob;

                bool hasAvailableJobs = false; // jobs that are not applied, not played yet, or started in a jobchain
                bool listedJobCompleted = false;

                // prices must hold at least two entries: the call-again price, then the
                // new-newspaper price.
                CallAgainPrice = prices[0];
                NewPaperPrice = prices[1];

                NewNewspaperPriceText.text = NewPaperPrice + string.Empty;

                NewspaperName.text = ScriptLocalization.Get("Newspaper/JOB_NEWSPAPER_TITLE").Replace("[0]", locationName);

                int i = 0;
                foreach (Job j in jobs)
                {
                    // Jobs beyond the number of JobPositions are skipped, and i only advances for
                    // placed jobs; JobPopupPositions needs at least as many entries as are used.
                    if (i < JobPositions.Length)
                    {
                        GameObject newJob = Instantiate(JobPrefab);

                        // Assigning transform.parent keeps the world transform and so changes
                        // localScale, so the prefab's scale is saved and restored around it.
                        Vector3 scale = newJob.transform.localScale;

                        newJob.name = "Job " + (i + 1);
                        newJob.transform.parent = JobsContainer.transform;
                        newJob.transform.localScale = scale;
                        newJob.transform.localPosition = JobPositions[i];
                        newJob.transform.localRotation = JobPrefab.transform.localRotation;
                        newJob.SetActive(true);

                        newJob.GetComponent<JobNewsJobPrefab>().SetJob(j, JobPopupPositions[i]);

                        if (j.DiplomaSuccess)
                        {
                            listedJobCompleted = true;
                        }

                        if (j.Played)
                        {
                            if (j.Success)
                            {
                                newJob.GetComponent<JobNewsJobPrefab>().SetCompleted();
                            }
                            else
                            {
                                newJob.GetComponent<JobNewsJobPrefab>().SetFailed();
                            }
                            listedJobCompleted = true;
                        }
                        else if (j.Applied)
                        {
                            newJob.GetComponent<JobNewsJobPrefab>().SetApplied();
                        }
                        else if (PlayerPrefs.GetInt("JobCallFailed_" + CurrencyManager.BackpackerDay + "_" + j.JobId, 0) == 1)
                        {
                            // Call failures are stored per backpacker day and job id, so a job
                            // shows as call-failed, and counts as rejected, only on the day the
                            // call failed.
                            newJob.GetComponent<JobNewsJobPrefab>().SetCallFailed();
                            HasRejectedJob = true;
                        }
                        else if (!j.Applied)
                        {
                            if (j.JobChainId > 0)
                            {
                                // A chain job counts as available at level 1, at level 2 while job
                                // 1 is not a success, or at level 3 while job 2 is not; a level-2
                                // job whose job 1 succeeded does not count.
                                if (j.JobLevel == 1 || (j.JobLevel == 3 && !j.JobChainJob2Success) || (j.JobLevel == 2 && !j.JobChainJob1Success))
                                {
                                    hasAvailableJobs = true;
                                }
                            }
                            else
                            {
                                hasAvailableJobs = true;
                            }
                        }
                        // Animate
                        newJob.GetComponent<AlphaScript>().Animate(0, 1f, 0.2f);
                        i++;
                        jobObjects.Add(newJob);
                    }
                }

                // With no active job, a new newspaper is offered if a call failed today, nothing
                // is available, or a listed job is played or has a diploma success.
                if (!HasActiveJob)
                {
                    if (HasRejectedJob || !hasAvailableJobs || listedJobCompleted)
                    {
                        StartCoroutine(enableNewNewspaper(true));
                    }
                }
            }
            else
            {
                Destroy(gameObject);
            }
        });
    }

    /// <summary>
    /// Stores the call result on the JobCallController before waitForContentDown swaps the panels.
    /// </summary>
    public void SwitchToPhone(bool success)
    {
        Content.GetComponent<Animator>().SetBool("Show", false);
        JobCallContent.GetComponent<JobCallController>().GotJob = success;
        StartCoroutine(waitForContentDown());
    }

    public void Close()
    {
        CloseFromPaper();
    }

    public void CloseFromPaper()
    {
        gameObject.name = gameObject.name + " - CLOSING";

        if (NewsAd != null && NewsAd.nativeAd != null)
        {
            NewsAd.nativeAd.Dispose();
        }

        Content.GetComponent<Animator>().SetBool("Show", false);
        StartCoroutine(slowDestroy());
    }

    public void CloseFromPhone()
    {
        gameObject.name = gameObject.name + " - CLOSING";

        if (NewsAd != null && NewsAd.nativeAd != null)
        {
            NewsAd.nativeAd.Dispose();
        }
        JobCallContent.GetComponent<Animator>().SetBool("Show", false);
        StartCoroutine(slowDestroy());
    }

    /// <summary>
    /// Sets the static NewsPopupAd.Closed flag, waits 0.4 s for the hide animation, then destroys
    /// this object and unloads the JobNewsPopup scene, the same name ShowPopupInsideTouristCenter
    /// opens.
    /// </summary>
    public IEnumerator slowDestroy()
    {
        NewsPopupAd.Closed = true;
        yield return Yielders.Get(0.4f);
        Destroy(gameObject);
        SceneManager.UnloadSceneAsync("JobNewsPopup");
    }

    private IEnumerator waitForContentDown()
    {
        yield return Yielders.Get(0.7f);
        Content.SetActive(false);
        JobCallContent.SetActive(true);
    }

    public void SwitchBackToNewsPaper()
    {
        JobCallContent.GetComponent<Animator>().SetBool("Show", false);
        StartCoroutine(waitForPhoneDown());
    }

    /// <summary>
    /// Reverses waitForContentDown; the new-newspaper button is then shown only when HasRejectedJob
    /// is set, because show is left false.
    /// </summary>
    private IEnumerator waitForPhoneDown()
    {
        yield return Yielders.Get(0.7f);
        JobCallContent.SetActive(false);
        Content.SetActive(true);
        Content.GetComponent<Animator>().SetBool("Show", true);
        yield return Yielders.Get(0.2f);
        StartCoroutine(enableNewNewspaper());
    }

    /// <summary>
    /// One second after it starts, shows the new-newspaper button if show is true or a call was
    /// rejected; it never hides the button.
    /// </summary>
    private IEnumerator enableNewNewspaper(bool show = false)
    {
        yield return Yielders.Get(1f);
        if (show || HasRejectedJob)
        {
            NewNewspaperContainer.SetActive(true);
        }
    }
}
