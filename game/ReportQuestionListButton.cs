/*
 * Forwards a click to QuestionListObject.SendQuestion with this button's isMissSpelled flag.
 */
using UnityEngine;
using MiniJSON;

public class ReportQuestionListButton : MonoBehaviour
{
	public ReportedQuestionListObject QuestionListObject;
	public bool isMissSpelled = false;

	public void Clicked ()
	{
		QuestionListObject.SendQuestion(isMissSpelled);
	}
}
