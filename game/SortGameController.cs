/*
 * Runs a four-slot sorting quiz. Awake reads job settings and picks music, and Start posts the job
 * id to the server, builds the question sets from the JSON reply and then shows the intro.
 * StartGame counts down and starts renderQuestion, which lays out up to four answer cards per
 * question, unlocks dragging and starts a 15-second timer. A round ends when CheckAllPlaced finds
 * all four boxes filled or when PauseGame is called. Both paths lock input and run checkCorrect,
 * which pays for correct boxes, reveals the answers, resets the board and moves to the next
 * question. After the last question, the end popup reports the total against MinSuccessSalary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Holds one answer card's text, the numeric value read from the server and the box Position it
/// must land in for SortBox.Correct to succeed.
/// </summary>
public class SortItem
{
    public string Name;
    public double Value;
    public int CorrectPosition;
}

public class SortGameController : MonoBehaviour
{
    public long JobId;
    public long UserJobId;
    public int JobLevel;
    public int SalaryPerItem;
    public int MinSuccessSalary;
    public CashCounterScript CashCounter;
    public MiniGameIntroduction IntroContainer;

    public SortBox Box1;
    public SortBox Box2;
    public SortBox Box3;
    public SortBox Box4;

    public TextMeshPro questionText;
    public TextMeshPro questionNoText;

    public SortDragItem Answer1;
    public SortDragItem Answer2;
    public SortDragItem Answer3;
    public SortDragItem Answer4;

    /// <summary>
    /// While this is true, SortDragItem ignores mouse input and drops any card being dragged.
    /// </summary>
    public bool Locked;

    public AudioSource AllCorrectSource;
    public AudioClip[] MusicClips;
    public AudioSource MusicSource;

    //
    // PRIVATES
    //
    private int currentQuestion;
    /// <summary>
    /// These two fields fill the intro popup and the analytics view name.
    /// </summary>
    private string JobName;
    private string JobDescription;

    /// <summary>
    /// Filled only by a successful server reply in Start; renderQuestion indexes into it with
    /// currentQuestion.
    /// </summary>
    private IList<SortQuestion> questions;

    private void Awake()
    {
        // The five numeric settings are read only when all their keys are present; missing or
        // unparsable values stay at zero.
        var parameters = ParameterPassing.GetParameterBundle();
        if (parameters != null && parameters.ContainsKey("job_id") && parameters.ContainsKey("user_job_id") && parameters.ContainsKey("salary_per_item") && parameters.ContainsKey("min_success_salary") && parameters.ContainsKey("job_level"))
        {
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

        // A zero, whether from missing or failed input, falls back to 20 per question and a
        // success threshold of 200.
        if (SalaryPerItem == 0)
        {
            SalaryPerItem = 20;
        }
        if (MinSuccessSalary == 0)
        {
            MinSuccessSalary = 200;
        }

        // Random.Range with integers excludes the upper bound, so any clip in the array can be
        // chosen.
        MusicSource.clip = MusicClips[UnityEngine.Random.Range(0, MusicClips.Length)];
        MusicSource.enabled = true;
        CashCounter.GameTimer.SetTimer(gameObject, 15);
        CashCounter.SetSuccessSalary(MinSuccessSalary, JobLevel);

        GoogleAnalyticsManager.Instance.LogView("SortGame - " + JobName);
    }

    void Start()
    {
        IntroContainer.gameObject.SetActive(false);
        var args = new Dictionary<string, string>();
        args.Add("i", JobId + string.Empty);
        // The request body carries only the job id, under key "i"; a null result is treated the
        // same as an invalid reply.
        WwwManager.DoPost(WwwManager.API_URL + "get_sort_game_job.php", args, (results) =>
        {
            if (results != null)
            {
                var resultsDictionary = (IDictionary)MiniJSON.Json.Deserialize(results);
                // A reply without a "success" key counts as a failure.
                bool success = resultsDictionary.Contains("success") && (bool)resultsDictionary["success"];
                if (success)
                {
                    var job = (IDictionary)resultsDictionary["data"];
                    questionText.text = job["question"] + string.Empty;
                    questions = new List<SortQuestion>();

                    // "questions" is a list of question sets, and each set is a list of objects
                    // with "name" and "value".
                    var questionsArray = (IList)job["questions"];
                    for (int ll = 0; ll < questionsArray.Count; ll++)
                    {
                        var questionSetArray = (IList)questionsArray[ll];
                        SortQuestion sq = new SortQuestion();
                        for (int i = 0; i < questionSetArray.Count; i++)
                        {
                            var q = (IDictionary)questionSetArray[i];
                            var si = new SortItem();
                            si.Name = q["name"] + string.Empty;
                            // Values are parsed with the invariant culture, so "2.5" reads as two
                            // and a half whatever the device locale.
                            si.Value = double.Parse(q["value"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
                            sq.AddItem(si);
                        }
                        // SetOrders runs once all items of a set have been added, before the set
                        // is stored.
                        sq.SetOrders();
                        questions.Add(sq);
                    }

                    questionNoText.text = "0/" + questions.Count;

                    // The intro, and with it the path to StartGame, appears only after a
                    // successful load.
                    IntroContainer.SetIntroContainer(JobName, JobDescription, gameObject);
                }
                else
                {
                    Debug.LogError("ERROR: NO VALID JSON");
                }
            }
            else
            {
                Debug.LogError("ERROR: NO VALID JSON");
            }
        }, false);
    }

    public void StartGame()
    {
        IntroContainer.gameObject.SetActive(false);
        CountdownScript.Start(3, transform, () =>
            {
                StartCoroutine(renderQuestion());
                // Fades the music from 0.2 to full volume over one second as play begins.
                LeanTween.value(gameObject, 0.2f, 1f, 1f).setOnUpdate((float val) =>
                {
                    MusicSource.volume = val;
                });
            }
        );
    }

    IEnumerator renderQuestion()
    {
        // Past the last set the game ends: the popup compares total cash with MinSuccessSalary,
        // and the music fades back to 0.2.
        if (currentQuestion > questions.Count - 1)
        {
            // game over
            var cash = CashCounter.GetCash();
            JobEndedPopup.ShowPopup(gameObject, false, JobLevel, JobId, UserJobId, cash, cash >= MinSuccessSalary);
            LeanTween.value(gameObject, 1f, 0.2f, 1f).setOnUpdate((float val) =>
            {
                MusicSource.volume = val;
            });
            yield break;
        }

        var q = questions[currentQuestion];
        // Each question gets a fresh 15-second timer, which starts only after all cards are shown.
        CashCounter.GameTimer.SetTimer(gameObject, 15);

        questionNoText.text = (currentQuestion + 1) + "/" + questions.Count;

        int i = 0;
        foreach (var item in q.Items)
        {
            SortDragItem sdi = null;
            // The first four items fill Answer1 to Answer4, and any further items get no card.
            switch (i)
            {
                case 0: sdi = Answer1; break;
                case 1: sdi = Answer2; break;
                case 2: sdi = Answer3; break;
                case 3: sdi = Answer4; break;
            }

            if (sdi != null)
            {
                sdi.SetItem(item);
                sdi.GetComponent<AlphaScript>().Animate(0, 1, 0.5f);
                // Each card fades in over 0.5 s, starting 0.2 s after the previous one.
                yield return Yielders.Get(0.2f);
            }

            i++;
        }

        // Dragging unlocks only after every card is shown.
        Locked = false;
        CashCounter.GameTimer.StartTimer();

        yield return null;
    }

    public void PauseGame()
    {
        // Scores whatever has been placed, without stopping the timer the way CheckAllPlaced does.
        Locked = true;
        StartCoroutine(checkCorrect());
    }

    public void CheckAllPlaced()
    {
        // Called after each drop; scoring starts only once every box holds a card.
        if (Box1.DragItem != null && Box2.DragItem != null && Box3.DragItem != null && Box4.DragItem != null)
        {
            Locked = true;
            CashCounter.GameTimer.StopTimer();
            StartCoroutine(checkCorrect());
        }
    }

    IEnumerator checkCorrect()
    {
        // calculate correct answers, and add cash
        int corrects = 0;
        float earned = 0;

        // Each box is worth a quarter of SalaryPerItem, so 20 gives 5 per box and three correct
        // boxes earn 15.
        float coinsPerCorrect = SalaryPerItem / 4.0f;

        bool allCorrect = true;
        if (Box1.Correct())
        {
            earned += coinsPerCorrect;
        }
        else { allCorrect = false; }
        if (Box2.Correct())
        {
            earned += coinsPerCorrect;
        }
        else { allCorrect = false; }
        if (Box3.Correct())
        {
            earned += coinsPerCorrect;
        }
        else { allCorrect = false; }
        if (Box4.Correct())
        {
            earned += coinsPerCorrect;
        }
        else { allCorrect = false; }

        // animate all, but add "earned" to cash after last animation finished
        Box1.Animate();
        Box2.Animate();
        Box3.Animate();

        // Box 4 is animated in both branches, and the branch only decides the waits. Both total
        // 3.0 s, which covers box 4's reveal at 1.65 s, and the all-correct sound plays at 2.2 s.
        if (Box1.Correct() && Box2.Correct() && Box3.Correct() && Box4.Correct())
        {
            Box4.Animate();

            yield return Yielders.Get(2.2f);

            AllCorrectSource.Play();

            yield return Yielders.Get(0.8f);
        }
        else
        {
            Box4.Animate();
            yield return Yielders.Get(3.0f);
        }

        // The sum is truncated: 30 per item gives 7.5 per box, so three correct boxes add 22.
        CashCounter.AddCash((int)earned);

        // fix the incorrect and missing items with an animation
        bool anyIncorrect = false;
        // A wrong or empty box marks the round as having mistakes, and a wrong card slides to the
        // box it belongs in.
        if (!Box1.Correct())
        {
            if (Box1.DragItem != null)
            {
                Box1.DragItem.AnimateToCorrect();
            }
            anyIncorrect = true;
        }
        if (!Box2.Correct())
        {
            if (Box2.DragItem != null)
            {
                Box2.DragItem.AnimateToCorrect();
            }
            anyIncorrect = true;
        }
        if (!Box3.Correct())
        {
            if (Box3.DragItem != null)
            {
                Box3.DragItem.AnimateToCorrect();
            }
            anyIncorrect = true;
        }
        if (!Box4.Correct())
        {
            if (Box4.DragItem != null)
            {
                Box4.DragItem.AnimateToCorrect();
            }
            anyIncorrect = true;
        }

        // any unused answers --> animate to green
        if (Answer1.CurrentBox == null)
        {
            // Cards that were never dropped into a box also slide to their correct boxes, so every
            // answer ends up shown.
            Answer1.AnimateToCorrect();
        }
        if (Answer2.CurrentBox == null)
        {
            Answer2.AnimateToCorrect();
        }
        if (Answer3.CurrentBox == null)
        {
            Answer3.AnimateToCorrect();
        }
        if (Answer4.CurrentBox == null)
        {
            Answer4.AnimateToCorrect();
        }

        // With mistakes there are 3 s to view the corrections; an all-correct round waits 1 s.
        if (anyIncorrect)
        {
            yield return Yielders.Get(3.0f);
        }
        else
        {
            yield return Yielders.Get(1.0f);
        }

        // animate away all items
        Answer1.GetComponent<AlphaScript>().Animate(1, 0, 0.5f);
        Answer2.GetComponent<AlphaScript>().Animate(1, 0, 0.5f);
        Answer3.GetComponent<AlphaScript>().Animate(1, 0, 0.5f);
        Answer4.GetComponent<AlphaScript>().Animate(1, 0, 0.5f);

        // Waits slightly longer than the 0.5 s fade before resetting.
        yield return Yielders.Get(0.55f);

        // reset the boxes
        Box1.Reset();
        // Clearing the boxes and cards sends every card home with its default sprite, ready for
        // the next set.
        Box2.Reset();
        Box3.Reset();
        Box4.Reset();
        Answer1.Reset();
        Answer2.Reset();
        Answer3.Reset();
        Answer4.Reset();

        // Advances before renderQuestion runs, and renderQuestion ends the game once this passes
        // the last index.
        currentQuestion++;

        // load next question
        StartCoroutine(renderQuestion());
    }
}
