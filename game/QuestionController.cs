/*
 * Runs a timed multiple-choice quiz for a job or a souvenir. Awake and Start read the launch
 * parameters, post the job id to the server and pass the JSON reply to setUpQuestions, which
 * builds the question list, stacks one card per question and computes the pass threshold.
 * StartGame runs a countdown and then loadNextQuestion, which fills the four answer buttons and
 * opens the mayClick window. Update counts the time down, and answered closes the window, scores
 * the answer and chains slowLoadNextQuestion back to loadNextQuestion until the questions run out;
 * the results are then stored and a popup or scene change follows.
 */
using PlayWay.P31RestKit;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QuestionController : MonoBehaviour
{
    public long JobId;
    public long UserJobId;
    public int JobLevel;
    public int SalaryPerItem;
    public int MinSuccessSalary;

    public QuestionHeaderBarSettings QuestionsHeader;
    public QuestionCashContainer CashContainer;
    public GameObject content;
    public QuestionGameDoubleCash doubleCashObject;
    public QuestionTicketAward ticketAwardObject;
    public GameObject shortQuestionText;
    public GameObject textAnswerObject1;
    public GameObject textAnswerObject2;
    public GameObject textAnswerObject3;
    public GameObject textAnswerObject4;
    public GameObject ProgressBar;
    public GameObject counterText;
    public GameObject questionNumberText;
    public GameObject nameText;
    public MiniGameIntroduction IntroContainer;
    public AudioSource MusicSource;
    public AudioClip[] MusicClips;

    /// <summary>
    /// Shared gate read by QuestionAnswer.Clicked and Update. It is true only while a question
    /// accepts an answer, and answered clears it first so one question is never scored twice.
    /// </summary>
    [HideInInspector]
    public bool mayClick = false;
    [HideInInspector]
    public int quizTickets = 0;

    private bool souvenir = false;
    private bool diplomaAwardIsActive = false;
    private bool souvenirAwardIsActive = false;
    private int salaryPerItem = 20;
    public int currentCash = 0;
    private int correctAnswers = 0;
    private long userJobId;
    private long souvenirId;
    private int minSalary;
    private int currentQuestionNumber = 0;
    /// <summary>
    /// Fraction of questions that must be answered correctly to turn on the diploma or souvenir
    /// award; it is set in setUpQuestions.
    /// </summary>
    private float requiredPercent;
    private IList<QuestionItem> questions;
    private QuestionItem question;

    public QuestionObjectScript QuestionObject;
    public GameObject timerObject;
    public GameObject QuestionsContainer;
    private IList<QuestionObjectScript> QuestionsObjectsList;
    public GameObject gameTicketObject;

    /// <summary>
    /// Real time of the last Update tick. The countdown uses realtimeSinceStartup, so
    /// Time.timeScale does not affect it.
    /// </summary>
    private float realtimeStartTime;
    private float currentTime;
    private int maxTime = 15;

    private bool soundTimerIsPlaying = false;

    public AsyncImageScript SouvenirImageLoader;

    private GameObject reportQuestionObject;

    /// <summary>
    /// Tickets spent on the current question; loadNextQuestion resets it.
    /// </summary>
    private int ticketsUsed = 0;

    /// <summary>
    /// Copies the launch parameters into the public job fields. All five keys must be present, and
    /// any value that fails to parse becomes 0.
    /// </summary>
    private void Awake() {
        Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();
        if (parameterBundle != null &&
            parameterBundle.ContainsKey("job_id") &&
            parameterBundle.ContainsKey("user_job_id") &&
            parameterBundle.ContainsKey("salary_per_item") &&
            parameterBundle.ContainsKey("min_success_salary") &&
            parameterBundle.ContainsKey("job_level")) {
            long.TryParse(parameterBundle["job_id"], out this.JobId);
            long.TryParse(parameterBundle["user_job_id"], out this.UserJobId);
            int.TryParse(parameterBundle["salary_per_item"], out this.SalaryPerItem);
            int.TryParse(parameterBundle["min_success_salary"], out this.MinSuccessSalary);
            int.TryParse(parameterBundle["job_level"], out this.JobLevel);
        }
        else {
            Debug.LogError("Missing parameters");
        }

        // Random.Range with ints excludes the upper bound, so any clip index from 0 to Length - 1
        // can be picked.
        MusicSource.clip = MusicClips[UnityEngine.Random.Range(0, MusicClips.Length)];
        MusicSource.enabled = true;
        IntroContainer.gameObject.SetActive(false);
        mayClick = false;
        timerObject.SetActive(false);

        GoogleAnalyticsManager.Instance.LogView("Question job");
    }

    void Start() {
        QuestionsHeader.SouvenirAwardObject.gameObject.SetActive(false);
        ProgressBar.transform.localScale = new Vector3(0, 0, 1);
        Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();
        // A souvenir_id marks a souvenir quiz. That quiz skips the diploma header and at the end
        // reports the souvenir id instead of the job results.
        if (parameterBundle != null && parameterBundle.ContainsKey("souvenir_id")) {
            souvenir = true;
            nameText.GetComponent<TMPro.TextMeshPro>().text = string.Empty;

            long.TryParse(parameterBundle["souvenir_id"], out souvenirId);

            // Fetch souvenir image from server
            SouvenirImageLoader.LoadImage(parameterBundle["souvenir_item_image_url"], () => {
                // Runs once the image has loaded; the award uses the same sprite for its active
                // and inactive look.
                QuestionsHeader.SouvenirAwardObject.activeAward.GetComponent<SpriteRenderer>().sprite = SouvenirImageLoader.Image.sprite;
                QuestionsHeader.SouvenirAwardObject.GetComponent<SpriteRenderer>().sprite = SouvenirImageLoader.Image.sprite;
            }, 1f);

            long id = 0;
            long.TryParse(parameterBundle["job_id"], out id);
            // TryParse leaves id at 0 when the number does not parse, and a zero id leaves the
            // scene without sending a request.
            if (id == 0) {
                ParameterPassing.ClearParameters();
                ParameterPassing.ClearResults();
                goBack();
                return;
            }

            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("i", id + string.Empty);
            // The reply arrives later through the callback, after the ClearParameters call at the
            // end of Start has already run.
            WwwManager.DoPost(WwwManager.API_URL + "get_job_questions.php", args, (results) => {
                setUpQuestions(results);
            }, false);
        }
        else if (parameterBundle != null && parameterBundle.ContainsKey("job_id")) {
            souvenir = false;
            nameText.GetComponent<TMPro.TextMeshPro>().text = string.Empty;

            // TryParse overwrites the starting 2 and writes 0 on failure, so an id that does not
            // parse still takes the zero-id exit below.
            long id = 2;
            long.TryParse(parameterBundle["job_id"], out id);

            long.TryParse(parameterBundle["user_job_id"], out userJobId);

            // JobLevel was read in Awake, which runs before Start.
            QuestionsHeader.SetDiploma(JobLevel, true);

            if (id == 0) {
                ParameterPassing.ClearParameters();
                ParameterPassing.ClearResults();
                goBack();
                return;
            }

            Dictionary<string, string> args = new Dictionary<string, string>();
            args.Add("i", id + string.Empty);
            WwwManager.DoPost(WwwManager.API_URL + "get_job_questions.php", args, (results) => {
                setUpQuestions(results);
            }, false);
        }

        // Clears the bundle for both quiz kinds after its values have been read here and in Awake.
        ParameterPassing.ClearParameters();
    }

    /// <summary>
    /// Counts the answer timer down while mayClick is true by subtracting the real time elapsed
    /// since the previous tick. For example, a frame that goes from 0.3 s left to -0.1 s fires the
    /// timeout once, and the value is then clamped to 0.
    /// </summary>
    void Update() {
        if (!mayClick) {
            return;
        }

        float time = currentTime;
        currentTime -= Time.realtimeSinceStartup - realtimeStartTime;
        realtimeStartTime = Time.realtimeSinceStartup;

        // time holds the value from before this tick, so the timeout fires only on the crossing
        // from positive to zero or below. With auto set, answered scores the question as wrong and
        // leaves the clock sound alone.
        if (time > 0f && currentTime <= 0f) {
            answered(auto: true);
            AudioHandler.Instance.PlayWrongSound(1f, 0f);
        }
        else if (mayClick && currentTime <= 5 && soundTimerIsPlaying == false) {
            soundTimerIsPlaying = true;
            AudioHandler.Instance.PlayClock5Sound(1f, 0f);
        }
        currentTime = Mathf.Max(currentTime, 0f);

        if (counterText != null) {
            // Ceil rounds the display up to whole seconds, so 4.2 s left shows 5 and the display
            // reaches 0 only at the timeout.
            counterText.GetComponent<TMPro.TextMeshPro>().text = Mathf.Ceil(currentTime) + string.Empty;
        }
    }

    private void goBack() {
        SceneLoadingScript.Load(Player.currentCitySceneName, false);
    }

    /// <summary>
    /// Turns the server JSON into QuestionItem objects and card objects; a null reply leaves the
    /// scene. The reply needs a job object with name, salary_per_item and min_success_salary, and a
    /// questions list whose entries hold id, question, an optional image_url and alternatives with
    /// answer and correct.
    /// </summary>
    private void setUpQuestions(string jsonString) {
        if (jsonString == null) {
            ParameterPassing.ClearParameters();
            ParameterPassing.ClearResults();
            goBack();
            return;
        }

        var jsonResults = (IDictionary)MiniJSON.Json.Deserialize(jsonString);

        var job = (IDictionary)jsonResults["job"];
        string jobName = (string)job["name"];
        nameText.GetComponent<TMPro.TextMeshPro>().text = jobName;

        var jsonQuestions = (IList)jsonResults["questions"];

        var jsonQuestionsEnum = jsonQuestions.GetEnumerator();

        questions = new List<QuestionItem>();

        while (jsonQuestionsEnum.MoveNext()) {
            var jsonQuestion = (IDictionary)jsonQuestionsEnum.Current;

            Question q = new Question();

            q.id = long.Parse(jsonQuestion["id"] + string.Empty);
            q.question = (string)jsonQuestion["question"];

            // Appending string.Empty turns a null value into an empty string, so a null image_url
            // leaves imageUrl unset and the question is shown as text.
            if (!string.IsNullOrEmpty(jsonQuestion["image_url"] + string.Empty)) {
                q.imageUrl = (string)jsonQuestion["image_url"];
            }

            var jsonAlternatives = (IList)jsonQuestion["alternatives"];

            var jsonAlternativesEnum = jsonAlternatives.GetEnumerator();

            while (jsonAlternativesEnum.MoveNext()) {
                var jsonAlternative = (IDictionary)jsonAlternativesEnum.Current;
                Answer a = new Answer();
                a.answer = (string)jsonAlternative["answer"];

                bool isCorrect = true;
                // Only a correct value of 0 marks a wrong answer; any other number counts as
                // correct.
                if (Convert.ToInt32(jsonAlternative["correct"]) == 0) {
                    isCorrect = false;
                }
                a.correct = isCorrect;

                q.answers.Add(a);
            }

            QuestionItem questionItem = new QuestionItem();
            questionItem.Initiate(q);

            questions.Add(questionItem);
        }

        QuestionsObjectsList = new List<QuestionObjectScript>();

        // The template stays hidden and serves only as the source for the copies and their start
        // positions.
        QuestionObject.gameObject.SetActive(false);
        for (int i = 0; i < questions.Count; i++) {
            QuestionObjectScript newQuestionObject = Instantiate(QuestionObject, QuestionsContainer.transform);
            // Each later card sits 0.001 further back in z, so card 0 draws on top of the stack.
            float distanceFromCase = (float)i / 1000;
            // Cards start 7 units above the template, tilted by -8 degrees. When a card becomes
            // current, rotateCurrentQuestion moves it down 7 and removes the tilt.
            newQuestionObject.transform.position = new Vector3(QuestionObject.transform.position.x, QuestionObject.transform.position.y + 7, -0.01f + distanceFromCase);
            newQuestionObject.transform.Rotate(new Vector3(0f, 0f, -8f));
            QuestionsObjectsList.Add(newQuestionObject);

            // Only the first four cards start active. loadNextQuestion then activates the card two
            // places ahead of the current one as the quiz goes on.
            if (i < 4) {
                newQuestionObject.gameObject.SetActive(true);
            }
            else {
                newQuestionObject.gameObject.SetActive(false);
            }

            if (questions[i].question.imageUrl == null) {
                newQuestionObject.ImageQuestion.SetActive(false);
                newQuestionObject.TextQuestion.SetActive(true);

            }
            else {
                // An image question's image starts 10 units left of the template's image, and
                // rotateCurrentQuestion slides it back by 10.
                newQuestionObject.QuestionImage.transform.position = new Vector3(QuestionObject.QuestionImage.transform.position.x - 10, QuestionObject.QuestionImage.transform.position.y, QuestionObject.QuestionImage.transform.position.z);
                newQuestionObject.IsImageQuestion = true;
                newQuestionObject.ImageQuestion.SetActive(true);
                newQuestionObject.TextQuestion.SetActive(false);
            }
        }

        // These job values, not the launch parameters, set the threshold; a failed parse sets them
        // to 0.
        int.TryParse(job["salary_per_item"] + string.Empty, out salaryPerItem);
        int.TryParse(job["min_success_salary"] + string.Empty, out minSalary);

        int numQuestions = questions.Count;
        // For example, min_success_salary 100 with 10 questions at 20 each gives 100 / 200 = 0.5,
        // so 5 correct answers reach the award.
        requiredPercent = ((float)minSalary) / (numQuestions * salaryPerItem);

        QuestionsHeader.SetHeaderSettings(requiredPercent, true, souvenir, true);

        IntroContainer.SetIntroContainer(string.Empty, string.Empty, this.gameObject);
    }

    /// <summary>
    /// Starts the quiz after a three-second countdown. Then the content fades in, a souvenir quiz
    /// also fades in its award, the first question loads and the ticket collider is enabled.
    /// </summary>
    public void StartGame() {
        IntroContainer.gameObject.SetActive(false);

        CountdownScript.Start(3, this.gameObject.transform, () => {
            content.GetComponent<AlphaScript>().Animate(0f, 1f, 0.5f);

            if (souvenir) {
                StartCoroutine(fadeInSouvenirAward(0.5f));
            }

            StartCoroutine(loadNextQuestion());
            gameTicketObject.GetComponent<BoxCollider2D>().enabled = true;
        });
    }

    /// <summary>
    /// Fades the souvenir award from transparent to half alpha. Lerp clamps t, so the last frame
    /// sets exactly 0.5 even when the elapsed time overshoots.
    /// </summary>
    private IEnumerator fadeInSouvenirAward(float duration) {
        GameObject awardObject = QuestionsHeader.SouvenirAwardObject.gameObject;
        awardObject.SetActive(true);
        float startTime = Time.time;
        float elapsedTime = 0f;

        while (elapsedTime < duration) {
            elapsedTime = Time.time - startTime;
            float t = elapsedTime / duration;

            Color newColor = new Color(1f, 1f, 1f, Mathf.Lerp(0f, 0.5f, t));
            awardObject.GetComponent<SpriteRenderer>().color = newColor;

            yield return null;
        }
    }

    /// <summary>
    /// Shows the question at currentQuestionNumber, or finishes the quiz once the index has passed
    /// the last question. It waits one frame before changing any state.
    /// </summary>
    private IEnumerator loadNextQuestion() {
        yield return null;

        soundTimerIsPlaying = false;

        if (currentQuestionNumber <= questions.Count - 1) {
            ticketsUsed = 0;

            StartCoroutine(rotateCurrentQuestion(QuestionsObjectsList[currentQuestionNumber], 0.5f));
            if (currentQuestionNumber + 2 <= QuestionsObjectsList.Count - 1) {
                QuestionsObjectsList[currentQuestionNumber + 2].gameObject.SetActive(true);
            }

            question = questions[currentQuestionNumber];

            // Shows the report control for this question and fades it in.
            reportQuestionObject = ReportQuestion.Show(question.question, new Vector3(5.21f, 4.48f, 0f), true);
            reportQuestionObject.GetComponent<AlphaScript>().Animate(0,1,0.2f);

            questionNumberText.GetComponent<TMPro.TextMeshPro>().text = (currentQuestionNumber + 1) + "/" + questions.Count;

            QuestionObjectScript currentQuestionContainer = QuestionsObjectsList[currentQuestionNumber];
            // A text question opens the answer window at once. An image question keeps mayClick
            // false until its image has loaded, then restarts the timer from that moment so
            // loading time is not counted.
            if (question.question.imageUrl == null) {
                currentQuestionContainer.QuestionImage.Image.sprite = null;
                timerObject.SetActive(true);

                currentQuestionContainer.QuestionText.GetComponent<TMPro.TextMeshPro>().text = question.question.question;
                currentTime = maxTime;
                mayClick = true;
                gameTicketObject.GetComponent<GameTicket>().Show();
                timerObject.transform.position = new Vector3(-5.98f, 1.85f, -.5f);
            }
            else {
                timerObject.SetActive(true);
                timerObject.transform.position = new Vector3(0.08f, 1.82f, -.5f);
                currentQuestionContainer.ImageQuestionText.GetComponent<TMPro.TextMeshPro>().text = question.question.question;

                currentQuestionContainer.QuestionImageLoading.SetActive(true);
                currentQuestionContainer.QuestionImage.LoadImage(question.question.imageUrl, () => {
                    currentQuestionContainer.QuestionImageLoading.SetActive(false);
                    
                    currentTime = maxTime;
                    realtimeStartTime = Time.realtimeSinceStartup;
                    mayClick = true;
                    gameTicketObject.GetComponent<GameTicket>().Show();
                }, 1f);
            }

            content.SetActive(true);

            // Sæt svar
            for (int i = 0; i < 4; i++) {
                // Every question must supply at least four answers: buttons 1 to 4 take answers 0
                // to 3, and any further answers are not shown.
                GameObject textAnswer = null;
                switch (i) {
                    case 0:
                        textAnswer = textAnswerObject1;
                        break;
                    case 1:
                        textAnswer = textAnswerObject2;
                        break;
                    case 2:
                        textAnswer = textAnswerObject3;
                        break;
                    case 3:
                        textAnswer = textAnswerObject4;
                        break;
                }

                textAnswer.GetComponent<QuestionAnswer>().SetAnswer(question.question.answers[i]);
            }

            // Starts the countdown from now for a text question; for an image question the load
            // callback sets it again.
            realtimeStartTime = Time.realtimeSinceStartup;
        }
        else {
            // All questions are answered, so the results go into ParameterPassing for the scene
            // that follows.
            if (reportQuestionObject != null) {
                reportQuestionObject.GetComponent<ReportQuestion>().Hide();
            }

            ParameterPassing.PutResult("earned_cash", currentCash + string.Empty);

            if (souvenir == false) {
                ParameterPassing.PutResult("correct_answers", correctAnswers + string.Empty);
                ParameterPassing.PutResult("user_job_id", userJobId + string.Empty);

                // Any questions the player flagged are offered for reporting first, and the end
                // popup appears once that popup finishes.
                if (ReportQuestion.QuestionsToReport.Count > 0) {
                    ReportQuestionsPopup.ShowPopup(() => {
                        // success compares the earned cash with MinSuccessSalary from the launch
                        // parameters, not with the job value that set requiredPercent.
                        JobEndedPopup.ShowPopup(this.gameObject, isGame: false, jobLevel: JobLevel, jobId: JobId, userJobId: UserJobId, earned: currentCash, success: currentCash >= MinSuccessSalary);
                    });
                }
                else {
                    JobEndedPopup.ShowPopup(this.gameObject, isGame: false, jobLevel: JobLevel, jobId: JobId, userJobId: UserJobId, earned: currentCash, success: currentCash >= MinSuccessSalary);
                }
            }
            else {
                ParameterPassing.PutResult("correct_answers", correctAnswers + string.Empty);
                ParameterPassing.PutResult("souvenir_id", souvenirId + string.Empty);

                if (ReportQuestion.QuestionsToReport.Count > 0) {
                    ReportQuestionsPopup.ShowPopup(() => {
                        goBack();
                    });
                }
                else {
                    goBack();
                }
            }
        }
    }

    /// <summary>
    /// Each ticket removes one wrong answer. With four answers the ticket fades after the third
    /// use, when only the correct answer can remain.
    /// </summary>
    public void UseTicket() {
        ticketsUsed++;
        if (ticketsUsed >= questions[currentQuestionNumber].question.answers.Count - 1) {
            GameTicket ticket = gameTicketObject.GetComponent<GameTicket>();
            ticket.Fade();
        }
        StartCoroutine(removeOne());
    }

    /// <summary>
    /// Picks random buttons, one try per frame, until it finds a wrong answer that has not been
    /// removed, then fades it.
    /// </summary>
    public IEnumerator removeOne() {
        yield return null;

        bool keepOnLooking = true;

        while (keepOnLooking) {
            int index = UnityEngine.Random.Range(0, 4);

            GameObject textAnswerObject = null;

            switch (index) {
                case 0:
                    textAnswerObject = textAnswerObject1;
                    break;
                case 1:
                    textAnswerObject = textAnswerObject2;
                    break;
                case 2:
                    textAnswerObject = textAnswerObject3;
                    break;
                case 3:
                    textAnswerObject = textAnswerObject4;
                    break;
            }

            QuestionAnswer aQuestionAnswer = textAnswerObject.GetComponent<QuestionAnswer>();
            if (!aQuestionAnswer.isCorrect() && !aQuestionAnswer.hasBeenRemoved) {
                aQuestionAnswer.markAsRemoved();
                keepOnLooking = false;
            }

            yield return null;
        }

        yield return null;
    }

    /// <summary>
    /// Scores the current question, either from a button click with its correctness or from the
    /// timeout with auto set. A player answer stops the clock sound even when the window is already
    /// closed, and the mayClick check then turns any later call for the same question into a no-op.
    /// </summary>
    public void answered(bool correct = false, bool auto = false) {
        if (!auto) {
            soundTimerIsPlaying = false;
            AudioHandler.Instance.StopClock5Sound(0f);
        }

        if (!mayClick) {
            return;
        }

        mayClick = false;

        if (correct) {
            AudioHandler.Instance.PlayCorrectSound(1f, 0f);

            correctAnswers++;
            addCash(salaryPerItem);

            // For example, 3 of 10 correct gives 0.3, and with requiredPercent at 0.3 the award
            // turns on with this answer.
            float progress = (float)correctAnswers / (float)questions.Count;

            if (souvenir) {

                // The award and its sound trigger only once per quiz, guarded by the active flag.
                if (progress >= requiredPercent && souvenirAwardIsActive == false) {
                    QuestionsHeader.SouvenirAwardObject.SetAwardObjectActive(true, 0);
                    souvenirAwardIsActive = true;
                    AudioHandler.Instance.PlayDiplomaSound(1f, 0.3f);
                }

                // The exact comparison holds when every question was answered correctly, since n /
                // n is exactly 1 in float.
                if (progress == 1) {
                    AudioHandler.Instance.PlayAllCorrectSound(1f, 0f);
                    // The bar is filled past full, and slowAddTickets adds the single ticket
                    // reward 1.3 s later.
                    ProgressBar.GetComponent<ProgressBar>().SetCapacity(progress + 0.1f);
                    ticketAwardObject.StartAnimation();

                    StartCoroutine(slowAddTickets());
                }
                else {
                    ProgressBar.GetComponent<ProgressBar>().SetCapacity(progress);
                }
            }
            else {
                if (progress >= requiredPercent && diplomaAwardIsActive == false) {
                    QuestionsHeader.DiplomaAwardObject.SetAwardObjectActive(true, 0);
                    diplomaAwardIsActive = true;
                    AudioHandler.Instance.PlayDiplomaSound(1f, 0.3f);
                }


                if (progress == 1) {
                    AudioHandler.Instance.PlayAllCorrectSound(1f, 0f);
                    ProgressBar.GetComponent<ProgressBar>().SetCapacity(progress + 0.1f);
                    // A perfect job quiz plays the double-cash animation instead of awarding a
                    // ticket.
                    doubleCashObject.StartAnimation();
                }
                else {
                    ProgressBar.GetComponent<ProgressBar>().SetCapacity(progress);
                }
            }
        }
        else {
            AudioHandler.Instance.PlayWrongSound(1f, 0f);

            // After a wrong answer or a timeout, each button holding a correct answer shows the
            // correct sprite.
            textAnswerObject1.GetComponent<QuestionAnswer>().colorIfCorrect();
            textAnswerObject2.GetComponent<QuestionAnswer>().colorIfCorrect();
            textAnswerObject3.GetComponent<QuestionAnswer>().colorIfCorrect();
            textAnswerObject4.GetComponent<QuestionAnswer>().colorIfCorrect();
        }

        GameTicket ticket = gameTicketObject.GetComponent<GameTicket>();
        ticket.Fade();

        // Because the index advances here, slowLoadNextQuestion throws away the card at index
        // minus one, which is the question just answered.
        currentQuestionNumber++;

        StartCoroutine(slowLoadNextQuestion());
    }

    private IEnumerator slowAddTickets() {
        yield return Yielders.Get(1.3f);
        CurrencyManager.AddTickets(1, true, null);
    }

    /// <summary>
    /// Polls every 0.1 s until both award animations for this quiz kind report done. It then waits
    /// 2 s, loads the next question and throws away the answered card.
    /// </summary>
    private IEnumerator slowLoadNextQuestion() {
        if ((souvenir == true && QuestionsHeader.SouvenirAwardObject.animationDone == true && ticketAwardObject.animationDone == true)
            || (souvenir == false && doubleCashObject.animationDone == true && QuestionsHeader.DiplomaAwardObject.animationDone == true)) {
            yield return Yielders.Get(2);
            StartCoroutine(loadNextQuestion());
            StartCoroutine(throwAway(QuestionsObjectsList[currentQuestionNumber - 1]));

        }
        else {
            yield return Yielders.Get(0.1f);
            StartCoroutine(slowLoadNextQuestion());
        }
    }

    /// <summary>
    /// Adds the cash, animates the counter to the new total and drops one coin for any positive
    /// amount.
    /// </summary>
    public void addCash(int cash) {
        currentCash += cash;
        TextMeshProAnimator.Init(CashContainer.CoinsText.gameObject, currentCash, 0.8f, null, false);
        if (cash > 0) {
            StartCoroutine(CashContainer.DropCoin());
        }
    }

    /// <summary>
    /// Brings a card from its stacked start into view over the given time: it removes the tilt,
    /// drops the card 7 units with an ease-in and slides an image back 10 units. LeanTween runs the
    /// tweens, so the coroutine itself ends after one frame.
    /// </summary>
    private IEnumerator rotateCurrentQuestion(QuestionObjectScript currentQuestionObject, float animationTime) {
        GameObject currentGameObject = currentQuestionObject.gameObject;

        LeanTween.rotate(currentGameObject, new Vector3(currentGameObject.transform.rotation.x, currentGameObject.transform.rotation.y, 0f), animationTime);
        LeanTween.move(currentGameObject, new Vector3(currentGameObject.transform.position.x, currentGameObject.transform.position.y - 7f, currentGameObject.transform.position.z), animationTime).setEase(LeanTweenType.easeInQuad);

        if (currentQuestionObject.IsImageQuestion) {
            GameObject imageObject = currentQuestionObject.QuestionImage.gameObject;

            LeanTween.move(imageObject, new Vector3(imageObject.transform.position.x + 10, imageObject.transform.position.y, imageObject.transform.position.z), animationTime).setEase(LeanTweenType.easeInQuad);
        }

        yield return null;
    }

    private IEnumerator throwAway(QuestionObjectScript currentQuestionObject) {
        GameObject currentGameObject = currentQuestionObject.gameObject;

        // Range(0, 100) > 50 is true for 51 to 99, so the card flies left 49 times in 100.
        bool left = UnityEngine.Random.Range(0, 100) > 50;

        float xPosition = left ? -10f : 10f;
        // An image card falls straight down with x set to 0, and its image collider is disabled
        // while the image tilts.
        if (currentQuestionObject.IsImageQuestion) {
            GameObject imageObject = currentQuestionObject.QuestionImage.gameObject;

            imageObject.GetComponent<BoxCollider2D>().enabled = false;

            LeanTween.rotate(imageObject, new Vector3(imageObject.transform.rotation.x, imageObject.transform.rotation.y, -10f), 0.6f);
            xPosition = 0f;
        }

        LeanTween.rotate(currentGameObject, new Vector3(currentGameObject.transform.rotation.x, currentGameObject.transform.rotation.y, 20f), 0.6f);
        // The card is deactivated once the 0.6 s move completes.
        LeanTween.move(currentGameObject, new Vector3(xPosition, -10, currentGameObject.transform.position.z), 0.6f).setEase(LeanTweenType.easeInQuad).setOnComplete(() => {
            currentGameObject.SetActive(false);
        });

        yield return null;
    }
}
