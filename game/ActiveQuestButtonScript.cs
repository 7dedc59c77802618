/*
 * Shows or hides a clickable quest button; when clicked while visible it stores the quest id
 * through ParameterPassing and opens the quest popup. A PlayerPrefs flag keeps the notification
 * badge hidden after the first click.
 */
using UnityEngine;

public class ActiveQuestButtonScript : MonoBehaviour {

	public long QuestId = 0;

	public bool PopupShouldView = false;

	public GameObject ImageContainer;

	public GameObject NotificationContainer;

	public void Show()
	{
		ImageContainer.SetActive(true);
		GetComponent<BoxCollider2D> ().enabled = true;

		if (NotificationContainer != null)
		{
			// The badge shows only until Clicked sets the flag to 1.
			NotificationContainer.SetActive (PlayerPrefs.GetInt ("ActiveQuestButtonClicked", 0) == 0);
		}
	}

	public void Hide()
	{
		ImageContainer.SetActive(false);
		GetComponent<BoxCollider2D> ().enabled = false;
	}

	public void Clicked()
	{
		if (ImageContainer.activeInHierarchy)
		{
			PlayerPrefs.SetInt ("ActiveQuestButtonClicked", 1);

			if (NotificationContainer != null)
			{
				NotificationContainer.SetActive (false);
			}

			if (PopupShouldView)
			{
				ParameterPassing.PutParameter ("quest_should_view", "1");
			}
			ParameterPassing.PutParameter ("quest_popup_id", QuestId + string.Empty);
			PopupsManager.Instance.ShowPopup ("QuestPopUpScene", transform.position, true, true);
		}
	}
}
