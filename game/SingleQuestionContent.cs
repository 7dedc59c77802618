/*
 * Sits between the content Animator and the controller. Hide also opens the report popup when
 * questions are queued for reporting.
 */
using UnityEngine;

public class SingleQuestionContent : MonoBehaviour
{
	public SingleQuestionController Controller;

	public void Shown()
	{
		GetComponent<Animator>().SetTrigger("Shown");
		Controller.Shown();
	}

	public void Hide()
	{
		GetComponent<Animator>().SetTrigger("Hide");

		if (ReportQuestion.QuestionsToReport.Count > 0)
		{
			ReportQuestionsPopup.ShowPopup();
		}
	}

	public void Hidden()
	{
		Controller.Hidden();
	}
}
