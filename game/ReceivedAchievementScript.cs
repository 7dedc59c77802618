/*
 * Shows a banner naming a newly received achievement. The banner waits until no popups are open,
 * then becomes clickable and animates, disappearing on click or after 4 seconds.
 * AnimationCompleted clears ShowingBanner, asks the manager to check for another unseen banner,
 * and destroys the banner.
 */
using UnityEngine;
using System.Collections;

public class ReceivedAchievementScript : MonoBehaviour {
	public static bool ShowingBanner = false;

	public TMPro.TextMeshPro AchievementNameText;


	/// <summary>
	/// Sets ShowingBanner after the settings check, so the flag is true only while a banner exists.
	/// </summary>
	public static ReceivedAchievementScript Show(string achievementName)
	{
		// With MENU_SETTINGS at 0 or unset, no banner is created and null is returned.
		if(PlayerPrefs.GetInt("MENU_SETTINGS", 0) == 0)
		{
			return null;
		}

		ShowingBanner = true;

		GameObject achievementObject = Instantiate(Resources.Load("GlobalResources/All/ReceivedAchievement") as GameObject);
		if(GameObject.Find("SceneContainer") != null)
		{
			achievementObject.transform.parent = GameObject.Find("SceneContainer").transform;
			achievementObject.transform.localScale = Vector3.one;
		}
		achievementObject.name = "ReceivedAchievementScript (" + achievementName + ")";
		ReceivedAchievementScript script = achievementObject.GetComponent<ReceivedAchievementScript>();
		script.AchievementNameText.text = "\"" + achievementName + "\"";
		
		return script;
	}
	
	void Start()
	{
		StartCoroutine(waitForPopups());
	}
	
	private IEnumerator waitForPopups()
	{
		// Disabled while waiting, so a click can't dismiss the banner before it animates in.
		gameObject.GetComponent<BoxCollider2D>().enabled = false;

		// With no PopupsManager the loop doesn't wait at all.
		while(PopupsManager.Instance != null && PopupsManager.Instance.Popups.Count > 0)
		{
			yield return Yielders.Get(1f);
		}
		
		gameObject.GetComponent<BoxCollider2D>().enabled = true;
		GetComponent<Animator>().enabled = true;

		StartCoroutine(slowDisappear());
	}

	private void Clicked()
	{
		GetComponent<Animator>().SetTrigger("Disappear");
	}

	private IEnumerator slowDisappear()
	{
		yield return Yielders.Get(4f);
		GetComponent<Animator>().SetTrigger("Disappear");
	}
	
	public void AnimationCompleted()
	{
		ShowingBanner = false;

		if(AchievementsManager.Instance != null)
		{
			AchievementsManager.Instance.CheckUnseenAchievementBanner();
		}

		Destroy(gameObject);
	}
}
