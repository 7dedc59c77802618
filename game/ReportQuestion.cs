/*
 * Shows one report-question popup at a time and submits the report when it is clicked. Show
 * replaces any open popup, instantiates the prefab from Resources and stores it in the static
 * Instance. A click either queues the question in the static QuestionsToReport list or posts its
 * id to the server, and it destroys the popup when done.
 */
using System;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

public class ReportQuestion : MonoBehaviour
{
	/// <summary>
	/// Holds the open popup; Show and the static Destroy clear it.
	/// </summary>
	public static GameObject Instance;

	public Question QuestionObject;
	public bool SaveForLater = false;
	public static IList<Question> QuestionsToReport = new List<Question>();

	public static GameObject Show(Question question, Vector3 position, bool saveReportForLater = false)
	{
		if(Instance != null)
		{
			Instance.GetComponent<ReportQuestion>().Hide();
			Instance = null;
		}

		GameObject instance = GameObject.Instantiate(Resources.Load<GameObject>("GlobalResources/All/ReportQuestion"));
		Instance = instance;
		// Keeps the prefab's z, so only x and y come from the caller.
		instance.transform.position = new Vector3(position.x, position.y, instance.transform.position.z);
		instance.GetComponent<ReportQuestion>().SaveForLater = saveReportForLater;
		instance.GetComponent<ReportQuestion>().QuestionObject = question;
		return instance;
	}

	public void Hide()
	{
		// Fades out over 0.1 s; the object is destroyed 0.3 s later.
		GetComponent<AlphaScript>().Animate(1, 0, 0.1f);
		StartCoroutine(destroySlow());
	}

	System.Collections.IEnumerator destroySlow()
	{
		yield return Yielders.Get(0.3f);
		GameObject.Destroy(gameObject);
	}

	bool clicked = false; 
	
	void Clicked()
	{
		AudioHandler.Instance.PlaySecondaryButton();
		// clicked blocks a second submission. It stays true if the post fails or returns success
		// false, so later clicks only play the sound.
		if (clicked)
			return;
		clicked = true;
		Dictionary<string, string> formData = new Dictionary<string, string>();
		if(SaveForLater)
		{
			QuestionsToReport.Add(QuestionObject);
			Destroy(gameObject);
		}else
		{
			formData.Add("q", QuestionObject.id+"");
			WwwManager.DoPost(WwwManager.API_URL+ "report_question.php", formData, (string results)=>{
				if(results != null)
				{
					System.Collections.IDictionary response = (System.Collections.IDictionary) Json.Deserialize(results);
					// A report counts as successful only when the key exists and holds true;
					// otherwise the popup stays open.
					bool success = response.Contains("success") && (bool) response["success"];
					if (success) {
						Destroy(gameObject);
					}
				}
			}, false);
		}
	}

	public static void Destroy()
	{
		if(Instance != null)
		{
			GameObject.Destroy(Instance);
			Instance = null;
		}
	}

}
