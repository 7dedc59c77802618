/*
 * Builds a list of the questions waiting in ReportQuestion.QuestionsToReport, one cloned template
 * row per question, and then empties that shared list. ShowPopup opens the popup by name and
 * stores a static close callback. Each row reports back through RemoveAQuestion, which closes the
 * popup when the count reaches zero. Closing runs the stored callback once and then clears it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using MovementEffects;

public class ReportQuestionsPopup : MonoBehaviour
{
	public GameObject QuestionsList;
	public GameObject ReportedQuestionTemplate;
	public int numberOfQuestions;

	private static Action closeCallback;
	public DestroyOnClick CloseButton;

	public static void ShowPopup(Action callback = null)
	{
		PopupsManager.Instance.ShowPopup("ReportQuestionsPopup");
		// Static, so every popup instance shares it. A second ShowPopup call before Closing
		// replaces the earlier callback.
		closeCallback = callback;
	}

	// Use this for initialization
	void Awake()
	{
		StartCoroutine(renderReportedQuestions());
	}

	IEnumerator renderReportedQuestions()
	{
		var currentY = ReportedQuestionTemplate.transform.localPosition.y;
		var scrollToFound = false;
		var scrollToY = currentY;
		// Rows run downward from the template's y, 2.8 local units apart. With a template at y 0,
		// three rows sit at 0, -2.8 and -5.6, and currentY ends at -8.4.
		var diffY = 2.8f;
		var ListItems = 0;

		for (var i = 0; i < ReportQuestion.QuestionsToReport.Count; i++)
		{
			var question = ReportQuestion.QuestionsToReport[i];
			var prefab = (GameObject)Instantiate(ReportedQuestionTemplate);

			prefab.transform.parent = QuestionsList.transform;
			prefab.transform.localScale = ReportedQuestionTemplate.transform.localScale;
			prefab.transform.localPosition = new Vector3(ReportedQuestionTemplate.transform.localPosition.x, currentY, ReportedQuestionTemplate.transform.localPosition.z);

			prefab.SetActive(true);

			prefab.GetComponent<ReportedQuestionListObject>().SetUpItem(question);

			currentY -= diffY;
			ListItems++;
		}

		yield return Yielders.Get(1f);

		// Scrolling is enabled only for four or more rows. MaxScroll is the list height
		// (-currentY) less 6, scaled by the list's world y scale. For example, five rows from y 0
		// with scale 1 give 14 - 6 = 8.
		if (ListItems > 3)
		{
			QuestionsList.GetComponent<ListScrollScript>().enabled = true;
			QuestionsList.GetComponent<ListScrollScript>().MaxScroll = (currentY * -1 * QuestionsList.transform.lossyScale.y) - (6 * QuestionsList.transform.lossyScale.y);
		}

		// The count is read before the Clear below, because Clear empties the shared list. It is
		// only set after the one-second wait.
		numberOfQuestions = ReportQuestion.QuestionsToReport.Count;

		ReportQuestion.QuestionsToReport.Clear();
	}

	public void RemoveAQuestion()
	{
		numberOfQuestions--;

		if (numberOfQuestions == 0)
		{
			CloseButton.Clicked();
		}
	}

	public void Closing()
	{
		if (closeCallback != null)
		{
			closeCallback();
			closeCallback = null;
		}
	}
}
