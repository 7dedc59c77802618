/*
 * Builds the scrollable achievements list in the popup. Start creates the manager if absent, then
 * renderAchievements polls once a second until the manager holds at least one achievement, clones
 * the template for each in sorted order, and finally sets the scroll limit and scrolls toward the
 * first unfinished entry.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AchievementsPopup : MonoBehaviour {
	public GameObject Content;
	public GameObject AchievementTemplate;
	public GameObject AchievementsContainer;

	public static void Show()
	{
		PopupsManager.Instance.ShowPopup("AchievementsPopup", true, true);
	}

	void Start()
	{
		if(AchievementsManager.Instance == null)
		{
			AchievementsManager.Init(false);
		}
		StartCoroutine(renderAchievements());
	}

	private IEnumerator renderAchievements()
	{
		while(AchievementsManager.Instance == null || AchievementsManager.Instance.Achievements == null || AchievementsManager.Instance.Achievements.Count == 0)
		{
			yield return Yielders.Get(1f);
		}

		float currentY = AchievementTemplate.transform.localPosition.y;
		bool scrollToFound = false;
		float scrollToY = currentY;
		float diffY = 2.5f;
		int i = 0;

		// Completed achievements come first, then higher progress, then ascending SortOrder.
		foreach(Achievement a in AchievementsManager.Instance.Achievements.OrderByDescending(x => x.Completed).ThenByDescending(x => x.Progress).ThenBy(x => x.SortOrder))
		{
			GameObject achievement = Instantiate(AchievementTemplate);
			achievement.transform.parent = AchievementsContainer.transform;
			achievement.transform.localScale = AchievementTemplate.transform.localScale;
			achievement.transform.localPosition = new Vector3(AchievementTemplate.transform.localPosition.x, currentY, AchievementTemplate.transform.localPosition.z);
			achievement.GetComponent<AchievementItemScript>().SetAchievement(a);
			achievement.SetActive(true);

			// Records the Y of the first achievement that is not completed as the scroll target.
			if(i >= 2 && !scrollToFound && !a.Completed)
			{
				scrollToFound = true;
				scrollToY = currentY;
			}
			else if(!scrollToFound && !a.Completed)
			{
				scrollToFound = true;
				scrollToY = currentY;
			}

			currentY -= diffY;
			i++;
		}

		Content.SetActive(true);

		yield return Yielders.Get(1f);

		AchievementsContainer.GetComponent<ListScrollScript>().enabled = true;
		// currentY now sits one step below the last row; with the template at 0 and four rows it
		// is -10, giving a MaxScroll of 10 times the container's world Y scale.
		AchievementsContainer.GetComponent<ListScrollScript>().MaxScroll = currentY * -1f * AchievementsContainer.transform.lossyScale.y;
		
		if(scrollToFound)
		{
			yield return Yielders.Get(0.1f);

			AchievementsContainer.GetComponent<ListScrollScript>().AnimateTo(scrollToY * -1f * AchievementsContainer.transform.lossyScale.y, 0.5f);
		}
	}
}
