/*
 * Toggles a report screen's question image between its placed pose and an enlarged view on each
 * click, doubling its BoxCollider2D while zoomed. Zoom-in moves in world space to x=0 at the
 * Container's world y, and zoom-out restores the saved local position and scale.
 */
using UnityEngine;
using System.Collections;

public class ReportQuesitonImageZoom : MonoBehaviour
{
	public bool zoomed = false;
	public GameObject Container;

	Vector3 originalPosition;
	Vector3 originalScale;

	void Clicked()
	{
		if (zoomed)
		{
			StartCoroutine(doZoomOut());
		}
		else
		{
			StartCoroutine(doZoomIn());
		}
		// zoomed flips immediately, before the 0.2 s animation ends.
		zoomed = !zoomed;
	}

	IEnumerator doZoomIn()
	{
		originalPosition = transform.localPosition;
		originalScale = transform.localScale;
		float time = 0.2f;
		float animationStartTime = Time.time;
		// Only the Container's world y is used; x is fixed at 0 and z at -6.
		float startOffsetY = Container.transform.position.y;
		Vector3 toPosition = new Vector3(0f, startOffsetY, -6f);
		Vector3 toScale = new Vector3(1.2f, 1.2f, 1f);
		while (Time.time < animationStartTime + time)
		{
			// Lerping from the current value with a rising t eases the motion. The lines after the
			// loop snap to the exact target.
			transform.position = Vector3.Lerp(transform.position, toPosition, (Time.time - animationStartTime) / time);
			transform.localScale = Vector3.Lerp(transform.localScale, toScale, (Time.time - animationStartTime) / time);
			yield return null;
		}
		transform.position = toPosition;
		transform.localScale = toScale;
		gameObject.GetComponent<BoxCollider2D>().size = gameObject.GetComponent<BoxCollider2D>().size * 2;
		yield return null;
	}

	IEnumerator doZoomOut()
	{
		// Halving first undoes the doubling from zoom-in. This path works in localPosition,
		// restoring the values saved when zoom-in started.
		gameObject.GetComponent<BoxCollider2D>().size = gameObject.GetComponent<BoxCollider2D>().size / 2;
		float time = 0.2f;
		float animationStartTime = Time.time;
		Vector3 from = gameObject.transform.localPosition;
		Vector3 to = originalPosition;
		while (Time.time < animationStartTime + time)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, originalPosition, (Time.time - animationStartTime) / time);
			transform.localScale = Vector3.Lerp(transform.localScale, originalScale, (Time.time - animationStartTime) / time);
			yield return null;
		}
		transform.localPosition = originalPosition;
		transform.localScale = originalScale;
		yield return null;
	}
}
