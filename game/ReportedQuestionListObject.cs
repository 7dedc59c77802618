/*
 * Shows one row of the report list. SetUpItem shows the question text and, if it has an image URL,
 * loads the image after half a second. SendQuestion posts the report and swaps the buttons for a
 * confirmation. The server response tells the popup to count the row as done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public class ReportedQuestionListObject : MonoBehaviour
{
	public ReportQuestionsPopup ReportQuestionsController;

	public TextMeshPro QuestionText;
	public AsyncImageScript QuestionImage;
	public Question ThisQuestion;
	public TextMeshPro UserDescription;
	public GameObject Buttons;
	public GameObject SentConfirm;

	public void SetUpItem(Question currentQuestion)
	{
		QuestionText.text = currentQuestion.question;
		ThisQuestion = currentQuestion;

		if (!string.IsNullOrEmpty(currentQuestion.imageUrl))
		{
			StartCoroutine(LoadImage(currentQuestion.imageUrl));
		}
		else
		{
			QuestionImage.gameObject.SetActive(false);
		}
	}

	IEnumerator LoadImage(string imageUrl)
	{
		yield return Yielders.Get(0.5f);
		QuestionImage.LoadImage(imageUrl);
	}

	public void SendQuestion(bool malFormed)
	{
		// The report type is "1" when the user flags the question as malformed, otherwise "0".
		var rt = "0";

		if (malFormed)
		{
			rt = "1";
		}

		var data = new Dictionary <string, string> ();

		data.Add("q", ThisQuestion.id.ToString());
		data.Add("r", UserDescription.text);
		data.Add("rt", rt);

		WwwManager.DoPost(WwwManager.API_URL + "report_question.php", data, delegate (string results) {

			ReportQuestionsController.RemoveAQuestion();

		}, false);

		// The buttons are hidden at once, without waiting for the server response.
		Buttons.SetActive(false);
		SentConfirm.SetActive(true);
	}
}
