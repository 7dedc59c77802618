/*
 * Shows or hides an information popup by sliding it vertically while fading its background.
 * ShowPopup enables the background collider and moves the popup to local y 0. ClosePopup disables
 * that collider and moves the popup to local y -15. Each runs a one-second coroutine.
 */
using UnityEngine;
using System.Collections;

public class TravelCenterInformationPopupScript : MonoBehaviour
{
	public GameObject Background;

	public void ShowPopup()
	{
		StartCoroutine(showPopup());
	}

	public void ClosePopup()
	{
		StartCoroutine(closePopup());
	}

	IEnumerator closePopup()
	{
		// Turning the collider off first stops the background from catching clicks while the popup
		// leaves.
		Background.GetComponent<Collider2D>().enabled = false;
		float startTime = Time.time;
		float animationTime = 1f;
		Vector3 toPosition = new Vector3(gameObject.transform.localPosition.x, -15, gameObject.transform.localPosition.z);
		Background.GetComponent<AlphaScript>().Animate(1, 0, 0.2f);

		while (Time.time < startTime + animationTime)
		{
			// Lerps from the current position each frame with t rising toward 1, so movement slows
			// as the popup nears the target. The assignment after the loop lands it exactly.
			gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, toPosition, (Time.time - startTime) / animationTime);
			yield return null;
		}

		gameObject.transform.localPosition = toPosition;
		yield return null;
	}

	IEnumerator showPopup()
	{
		Background.GetComponent<Collider2D>().enabled = true;
		float startTime = Time.time;
		float animationTime = 1f;
		Vector3 toPosition = new Vector3(gameObject.transform.localPosition.x, 0, gameObject.transform.localPosition.z);
		Background.GetComponent<AlphaScript>().Animate(0, 1, 0.2f);

		while (Time.time < startTime + animationTime)
		{
			gameObject.transform.localPosition = Vector3.Lerp(gameObject.transform.localPosition, toPosition, (Time.time - startTime) / animationTime);
			yield return null;
		}

		gameObject.transform.localPosition = toPosition;
		yield return null;
	}
}
