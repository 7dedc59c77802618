/*
 * Runs the single-question scene. Start requests one question from the server, and fixWithJson
 * turns the response into a Question with four shuffled answers. loadNextQuestion then fills the
 * text or image layout and the four answer buttons. The timer and mayClick open only after the
 * content is shown and, for image questions, after the image loads. answered closes input, scores
 * and logs the result. Two seconds later loadNextQuestion finds no question left, stores the
 * earned cash as a result and hides the content, whose Hidden call destroys the object and unloads
 * the scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;

public class SingleQuestionController : MonoBehaviour
{
	public GameObject Content;

	public GameObject ObjectToDestroy;

	public GameObject questionText;
	public GameObject shortQuestionText;
	public GameObject textAnswerObject1;
	public GameObject textAnswerObject2;
	public GameObject textAnswerObject3;
	public GameObject textAnswerObject4;
	public GameObject ImageLoadingObject;

	public GameObject nameText;

	public GameTimerScript GameTimer;

	/// <summary>
	/// fixWithJson adds exactly one item. After one answer, currentQuestionNumber moves past the
	/// end and the round finishes.
	/// </summary>
	private IList<QuestionItem> questions;
	private QuestionItem question;
	private int currentQuestionNumber;
	/// <summary>
	/// With a single question, earned cash is either 0 or 50.
	/// </summary>
	private int cashGainForSingleCorrect = 50;

	[HideInInspector]
	public bool mayClick;

	public GameObject questionObject;
	public GameObject imageQuestionObject;
	public AsyncImageScript imageObject;
	public GameObject gameTicketObject;

	public GameObject TextQuestionGlobal;
	public GameObject TextQuestionCountry;
	public GameObject TextQuestionCity;

	public GameObject ImageQuestionGlobal;
	public GameObject ImageQuestionCountry;
	public GameObject ImageQuestionCity;

	private int currentCash;
	private bool timerStarted;
	private long questionId;
	private bool imageLoaded;
	private int ticketsUsed;
	private GameObject reportQuestionObject;
	private bool activated;

	void Awake()
	{
		mayClick = false;

		GameTimer.SetTimer(gameObject, 15);

		questionObject.SetActive(false);
		imageQuestionObject.SetActive(false);
	}

	void Start()
	{
		var parameters = ParameterPassing.GetParameterBundle();
		long cityId = 6;

		if (parameters != null && parameters.ContainsKey("city_id"))
		{
			long.TryParse(parameters["city_id"], out cityId);
		}

		// Without a CityController, the scene removes itself before any request is made.
		if (CityController.Instance == null)
		{
			Destroy(gameObject);
			return;
		}

		var data = new Dictionary <string, string> ();

		// The flag is set only after a correct answer. Until then each visit asks for i=0, it=1
		// and shows the location label. Afterwards the id and weight come from CityController. The
		// weight picks the label and the pair of badges, and a weight outside 1–4 leaves both
		// unchanged.
		if (PlayerPrefs.GetInt("ANSWERED_SINGLE_QUESTION", 0) == 1)
		{
			var result = CityController.Instance.GetQuestionId();

			// A zero id means no question is available, so the scene object is destroyed and no
			// request is sent.
			if (result.QuestionId == 0)
			{
				Destroy(gameObject);
				return;
			}

			data.Add("i", "" + result.QuestionId);
			data.Add("it", "0");

			if (result.Weight == 1)
			{
				nameText.GetComponent<TextMeshPro>().text = I2.Loc.ScriptLocalization.Get("Single questions/SINGLE_QUESTION_LOCATION");

				TextQuestionCity.SetActive(true);
				ImageQuestionCity.SetActive(true);
			}
			else if (result.Weight == 2)
			{
				nameText.GetComponent<TextMeshPro>().text = I2.Loc.ScriptLocalization.Get("Single questions/SINGLE_QUESTION_COUNTRY");

				TextQuestionCountry.SetActive(true);
				ImageQuestionCountry.SetActive(true);
			}
			else if (result.Weight == 3)
			{
				nameText.GetComponent<TextMeshPro>().text = I2.Loc.ScriptLocalization.Get("Single questions/SINGLE_QUESTION_CONTINENT");

				TextQuestionGlobal.SetActive(true);
				ImageQuestionGlobal.SetActive(true);
			}
			else if (result.Weight == 4)
			{
				nameText.GetComponent<TextMeshPro>().text = I2.Loc.ScriptLocalization.Get("Single questions/SINGLE_QUESTION_WORLD");

				TextQuestionGlobal.SetActive(true);
				ImageQuestionGlobal.SetActive(true);
			}
		}
		else
		{
			nameText.GetComponent<TextMeshPro>().text = I2.Loc.ScriptLocalization.Get("Single questions/SINGLE_QUESTION_LOCATION");

			TextQuestionCity.SetActive(true);
			ImageQuestionCity.SetActive(true);

			data.Add("i", "0");
			data.Add("it", "1");
		}

		data.Add("e", PlayerPrefs.GetInt("MENU_ENERGY", 0) == 1 ? "1" : "0");

		WwwManager.DoPost(WwwManager.API_URL + "get_question.php", data, delegate(string results) {

			// A null response destroys the object directly, with no hide animation.
			if (results != null)
			{
				EnergyProgressCircle.WaitForPopups = true;

				CurrencyManager.Instance.Refresh(true);

				fixWithJson(results);
			}
			else
			{
				Destroy(gameObject);
			}

		}, false);

		// Parameters are cleared right after posting, before the response arrives.
		ParameterPassing.ClearParameters();
	}

	private void goBack()
	{
		Content.GetComponent<SingleQuestionContent>().Hide();
	}

	private void fixWithJson(string jsonString)
	{
		if (jsonString == null)
		{
			ParameterPassing.ClearParameters();
			ParameterPassing.ClearResults();

			goBack();
			return;
		}

		var json = (MiniJSON.Json.Deserialize(jsonString) as IDictionary);
		questions = new List<QuestionItem>();

		var data = json != null ? json["data"] as IDictionary : null;
		// When "data" is missing, Hidden runs directly, which skips the hide animation and unloads
		// the scene.
		if (data == null)
		{
			ParameterPassing.ClearParameters();
			ParameterPassing.ClearResults();

			Hidden();
			return;
		}
		// Concatenating with "" lets both numeric and string JSON values parse. A non-integer
		// value throws.
		questionId = Int64.Parse(data["question_id"] + "");

		var currentQuestion = new Question();
		currentQuestion.id = questionId;
		currentQuestion.question = (string)data["question"];
		// A missing image_url concatenates to "", so imageUrl is left unset. loadNextQuestion
		// chooses the layout by comparing imageUrl with null.
		if (!string.IsNullOrEmpty(data["image_url"] + ""))
		{
			currentQuestion.imageUrl = (string)data["image_url"];
		}

		var answer1 = new Answer();
		answer1.correct = true;
		answer1.answer = (string)data["correct_alternative"];
		currentQuestion.answers.Add(answer1);
		var answer2 = new Answer();
		answer2.correct = false;
		answer2.answer = (string)data["wrong_alternative1"];
		currentQuestion.answers.Add(answer2);
		var answer3 = new Answer();
		answer3.correct = false;
		answer3.answer = (string)data["wrong_alternative2"];
		currentQuestion.answers.Add(answer3);
		var answer4 = new Answer();
		answer4.correct = false;
		answer4.answer = (string)data["wrong_alternative3"];
		currentQuestion.answers.Add(answer4);

		// Each answer gets a random key from 0 to 9999. OrderBy is stable, so answers with tied
		// keys keep their order, with the correct one first.
		currentQuestion.answers = currentQuestion.answers.OrderBy(x => UnityEngine.Random.Range(0, 10000)).ToList();

		var questionItem = new QuestionItem();
		questionItem.Initiate(currentQuestion);

		questions.Add(questionItem);

		reportQuestionObject = ReportQuestion.Show(currentQuestion, new Vector3(3.81f, 1.49f, 0));
		reportQuestionObject.transform.parent = Content.transform;
		// The position passed to Show is replaced here by a local position under Content.
		reportQuestionObject.transform.localPosition = new Vector3(4.82f, 3.87f, reportQuestionObject.transform.localPosition.z);
		reportQuestionObject.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

		StartCoroutine(loadNextQuestion());
	}

	/// <summary>
	/// This runs from the image-load callback. activateTimer's guard means this path and Shown
	/// together start the timer only once.
	/// </summary>
	public void hideLoading()
	{
		ImageLoadingObject.SetActive(false);
		imageLoaded = true;

		StartCoroutine(activateTimer());
	}

	private IEnumerator loadNextQuestion()
	{
		yield return null;

		// With one question, index 0 loads it. The next call, with index 1, takes the else branch.
		if (currentQuestionNumber <= questions.Count - 1)
		{
			question = questions[currentQuestionNumber];

			if (question.question.imageUrl == null)
			{
				questionObject.SetActive(true);
				imageQuestionObject.SetActive(false);

				// The previous sprite is cleared so a text question never shows an old image.
				imageObject.Image.sprite = null;

				questionText.GetComponent<TextMeshPro>().text = question.question.question;
			}
			else
			{
				questionObject.SetActive(false);
				imageQuestionObject.SetActive(true);

				shortQuestionText.GetComponent<TextMeshPro>().text = question.question.question;
			}

			Content.SetActive(true);

			if (question.question.imageUrl != null)
			{
				imageObject.LoadImage(question.question.imageUrl, delegate() {

					hideLoading();

				});
			}

			// This assumes exactly four answers, which fixWithJson always builds.
			for (var i = 0; i < 4; i++)
			{
				GameObject current = null;

				switch (i) {
					case 0:
						current = textAnswerObject1;
						break;
					case 1:
						current = textAnswerObject2;
						break;
					case 2:
						current = textAnswerObject3;
						break;
					case 3:
						current = textAnswerObject4;
						break;
				}

				var currentController = current.GetComponent<SingleQuestionAnswer>();
				currentController.SetAnswer(question.question.answers[i]);
			}
		}
		else
		{
			ParameterPassing.PutResult("earned_cash", "" + currentCash);

			// Only a correct answer sets ANSWERED_SINGLE_QUESTION, so the first-time request
			// repeats until the player answers correctly.
			if (currentCash > 0)
			{
				PlayerPrefs.SetInt("ANSWERED_SINGLE_QUESTION", 1);

				ParameterPassing.PutResult("refresh_achievements", "1");
			}
			else
			{
				CurrencyManager.Instance.Refresh(true);
			}

			ReportQuestion.Destroy();
			goBack();
		}
	}

	public void UseTicket()
	{
		ticketsUsed++;

		// With four answers, the ticket fades on the third use (3 >= 3), when only the correct
		// answer remains.
		if (ticketsUsed >= questions[currentQuestionNumber].question.answers.Count - 1)
		{
			var gameTicket = gameTicketObject.GetComponent<GameTicket>();
			gameTicket.Fade();
		}

		StartCoroutine(removeOne());
	}

	/// <summary>
	/// This tries random buttons, one per frame, until it finds an answer that is wrong and not yet
	/// removed.
	/// </summary>
	public IEnumerator removeOne()
	{
		yield return null;

		var keepOnLooking = true;
		while (keepOnLooking)
		{
			var index = UnityEngine.Random.Range(0, 4);
			GameObject textAnswerObject = null;

			switch (index)
			{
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

			var questionAnswer = textAnswerObject.GetComponent<SingleQuestionAnswer>();
			if (!questionAnswer.isCorrect() && !questionAnswer.hasBeenRemoved)
			{
				questionAnswer.markAsRemoved();
				keepOnLooking = false;
			}

			yield return null;
		}

		yield return null;
	}

	/// <summary>
	/// The mayClick check makes this run at most once per question. PauseGame also comes here,
	/// counted as a wrong answer.
	/// </summary>
	public void answered(bool correct = false)
	{
		if (!mayClick)
		{
			return;
		}

		GameTimer.StopTimer();

		mayClick = false;

		if (correct)
		{
			AudioHandler.Instance.PlayCorrectSound();
			addCash(cashGainForSingleCorrect);
		}
		else
		{
			AudioHandler.Instance.PlayWrongSound();
			textAnswerObject1.GetComponent<SingleQuestionAnswer>().colorIfCorrect();
			textAnswerObject2.GetComponent<SingleQuestionAnswer>().colorIfCorrect();
			textAnswerObject3.GetComponent<SingleQuestionAnswer>().colorIfCorrect();
			textAnswerObject4.GetComponent<SingleQuestionAnswer>().colorIfCorrect();
		}

		if (gameTicketObject != null)
		{
			var gameTicket = gameTicketObject.GetComponent<GameTicket>();
			gameTicket.Fade();
		}

		currentQuestionNumber++;

		// Only a correct answer removes the id, so a missed question can be served again.
		if (correct)
		{
			CityController.Instance.RemoveQuestionId(questionId);
		}

		LogAnswer(correct);

		StartCoroutine(slowLoadNextQuestion());
	}

	IEnumerator slowLoadNextQuestion()
	{
		// The two-second wait keeps the marked answers on screen before loadNextQuestion ends the
		// round.
		yield return Yielders.Get(2);
		StartCoroutine(loadNextQuestion());
	}

	void Update()
	{
		if (!mayClick)
		{
			return;
		}
	}

	public void addCash(int cash)
	{
		currentCash += cash;
	}

	/// <summary>
	/// For an image question that is still loading, the timer waits for hideLoading instead.
	/// </summary>
	public void Shown()
	{
		if (imageLoaded || question.question.imageUrl == null)
		{
			StartCoroutine(activateTimer());
			reportQuestionObject.GetComponent<AlphaScript>().Animate(0, 1, 0.2f);
		}
	}

	/// <summary>
	/// The activated flag allows one start per scene. Input opens half a second after the timer is
	/// started.
	/// </summary>
	private IEnumerator activateTimer()
	{
		if (activated)
		{
			yield break;
		}
		activated = true;

		yield return Yielders.Get(0.5f);
		GameTimer.StartTimer();
		mayClick = true;
	}

	public void PauseGame()
	{
		answered(false);
	}

	public void Hidden()
	{
		Destroy(ObjectToDestroy);
		UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync("SingleQuestion");
	}

	public void LogAnswer(bool correct)
	{
		var data = new Dictionary <string, string> ();

		data.Add("c", correct ? "1" : "0");

		// The response is ignored. The result is posted whether or not it succeeds.
		WwwManager.DoPost(WwwManager.API_URL + "answered_sq.php", data, delegate (string results) {
					}, false);
	}
}
