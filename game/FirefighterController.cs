/*
 * Runs a timed mini-game in which fires start in random windows and the player earns cash for
 * putting them out. Awake reads job settings from the passed parameter bundle and sets the cash
 * counter's success threshold, and Start hides the intro and sets the timer to MaxTime. StartGame
 * and ContinueGame each run a three-second countdown, then start the timer, show the water beam
 * and launch the fire coroutine. That coroutine lights a free window and shortens WaitTime, while
 * AddCash, called as each fire goes out, lengthens it again. PauseGame fades the music down and
 * calls endGame, which stops new fires and shows the result popup.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class FirefighterController : MonoBehaviour {

    /// <summary>
    /// Seconds between fire starts. It is reset to 3 at each round start, raised by 0.4 per
    /// extinguished fire, shrunk by the fire coroutine, and clamped to at least 1.5 at the end of
    /// each coroutine pass.
    /// </summary>
    public float WaitTime;
    public int MaxTime;

    public long JobId;
    public long UserJobId;
    public int JobLevel;

    public int SalaryPerItem;
    public int MinSuccessSalary;

    public bool IsPlaying;

    private string JobName;
    private string JobDescription;

    public MiniGameIntroduction IntroContainer;

    public CashCounterScript CashCounter;

    public FirefighterWindow[] Windows;

    public FirefighterWaterBeam WaterBeam;
    public FirefighterWindow LastWindow;

    public AudioSource BackgroundSound;

    void Awake()
    {
        Dictionary<string, string> parameters = ParameterPassing.GetParameterBundle();

        // All five numeric keys must be present. Otherwise the fields keep their inspector values
        // and only an error is logged.
        if (parameters != null && parameters.ContainsKey("job_id") && parameters.ContainsKey("user_job_id") && parameters.ContainsKey("salary_per_item") && parameters.ContainsKey("min_success_salary") && parameters.ContainsKey("job_level"))
        {
            // A value that fails to parse sets its field to 0, because TryParse writes the default
            // on failure.
            long.TryParse(parameters["job_id"], out JobId);
            long.TryParse(parameters["user_job_id"], out UserJobId);
            int.TryParse(parameters["salary_per_item"], out SalaryPerItem);
            int.TryParse(parameters["min_success_salary"], out MinSuccessSalary);
            int.TryParse(parameters["job_level"], out JobLevel);

            JobName = parameters["job_name"];
            JobDescription = parameters["description"];
        }
        else
        {
            Debug.LogError("Parameters does not contain job_id or user_job_id");
        }

        // This runs even when parameters were missing, using whatever MinSuccessSalary and
        // JobLevel hold.
        CashCounter.SetSuccessSalary(MinSuccessSalary, JobLevel);

        GoogleAnalyticsManager.Instance.LogView("Firefighter");
    }

    void Start()
    {
        IntroContainer.gameObject.SetActive(false);
        IntroContainer.SetIntroContainer(JobName, JobDescription, gameObject);

        WaitTime = 3;
        CashCounter.GameTimer.SetTimer(gameObject, MaxTime);
    }

    public void PauseGame()
    {
        IsPlaying = false;

        endGame();

        // Fades the music from its current volume down to 0.2 over one second. Each round start
        // fades it back up to 1.
        LeanTween.value(gameObject, BackgroundSound.volume, 0.2f, 1f).setOnUpdate((float val) =>
        {
            BackgroundSound.volume = val;
        });
    }

    void StartGame()
    {
        IntroContainer.gameObject.SetActive(false);

        // Everything inside waits for the three-second countdown, so the timer, beam and fires
        // start together.
        CountdownScript.Start(3, gameObject.transform, () => {
            CashCounter.GameTimer.StartTimer();

            WaterBeam.ShowBeam();

            fireRoutine = StartCoroutine(startFires());

            LeanTween.value(gameObject, 0.2f, 1f, 1f).setOnUpdate((float val) =>
            {
                BackgroundSound.volume = val;
            });
        });  
    }

    public void AddCash(float factor)
    {
        WaitTime += 0.4f;

        AudioHandler.Instance.PlayCorrectSound();
        // Pay scales with the fire's size when spraying began. For example, SalaryPerItem 10 and
        // factor 1.25 give Mathf.Round(12.5) = 12, since halves round to even.
        CashCounter.AddCash((int)Mathf.Round(SalaryPerItem * factor));
    }

    public void ContinueGame(int seconds)
    {
       
        // The resumed round runs for the granted seconds instead of MaxTime.
        CashCounter.GameTimer.SetTimer(gameObject, seconds);

        CountdownScript.Start(3, gameObject.transform, () =>
        {
            WaitTime = 3;

            CashCounter.GameTimer.StartTimer();

            WaterBeam.ShowBeam();

            fireRoutine = StartCoroutine(startFires());

            LeanTween.value(gameObject, 0.2f, 1f, 1f).setOnUpdate((float val) =>
            {
                BackgroundSound.volume = val;
            });
        });
    }

    void endGame()
    {
        WaterBeam.HideBeam();

        // Stops new fires only; fires already burning run their own coroutines.
        StopCoroutine(fireRoutine);

        long coins = CashCounter.GetCash();

        // The job counts as a success when the collected coins are at least MinSuccessSalary.
        JobEndedPopup.ShowPopup(gameObject, true, JobLevel, JobId, UserJobId, coins, coins >= MinSuccessSalary);
    }

    private Coroutine fireRoutine;

    IEnumerator startFires()
    {
        while (true)
        { 
            FirefighterWindow randomWindow = Windows[Random.Range(0, Windows.Length)];

            // Re-rolls once per frame until it finds a window with no active fire. If every window
            // burns, this waits until one is put out.
            while (randomWindow.Fire.Burning)
            {
                randomWindow = Windows[Random.Range(0, Windows.Length)];
                yield return null;
            }

            // The window whose fire was last put out is skipped. The wait below still follows, so
            // that pass lights nothing.
            if (randomWindow != LastWindow)
            {
                randomWindow.StartFire();
                WaitTime *= 0.9f;
            }

            yield return Yielders.Get(WaitTime);
            // Example: a WaitTime of 3 becomes 2.7 after a fire starts and is used for this wait,
            // then becomes 2.565 for the next pass.
            WaitTime *= 0.95f;

            if (WaitTime < 1.5f)
            {
                WaitTime = 1.5f;
            }
        }
    }
}
