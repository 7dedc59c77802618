/*
 * Toggles the question image between its original place and an enlarged view on click. Each click
 * also sets SINGLEQUESTION_IMAGE_FINGER_SEEN, which hides the hint finger. Start records the
 * original local position and scale. doZoomIn moves the image to a fixed point at a fixed scale of
 * 1.8 and doubles its BoxCollider2D. doZoomOut returns the image to the recorded values and halves
 * the collider.
 */
using UnityEngine;
using System.Collections;

public class SingleQuestionImageZoomScript : MonoBehaviour
{
	public bool zoomed;

	private Vector3 originalPosition;
	private Vector3 originalScale;

	void Start()
	{
		originalPosition = transform.localPosition;
		originalScale = transform.localScale;
	}

	void Clicked()
	{
		PlayerPrefs.SetInt("SINGLEQUESTION_IMAGE_FINGER_SEEN", 1);

		if (zoomed)
		{
			StartCoroutine(doZoomOut());
		}
		else
		{
			StartCoroutine(doZoomIn());
		}

		// The flag flips as soon as the animation starts, not when it finishes.
		zoomed = !zoomed;
	}

	IEnumerator doZoomIn()
	{
		float time = 0.2f;
		float animationStartTime = Time.time;
		var toPosition = new Vector3(0, -2.13f, -1f);
		var toScale = new Vector3(1.8f, 1.8f, 1f);

		while (Time.time < animationStartTime + time)
		{
			// Each frame lerps from the current value with a growing t, so motion is front-loaded.
			// At t = 0.5, half the remaining gap closes in that one frame. The assignments after
			// the loop snap the image to the target.
			transform.localPosition = Vector3.Lerp(transform.localPosition, toPosition, (Time.time - animationStartTime) / time);
			transform.localScale = Vector3.Lerp(transform.localScale, toScale, (Time.time - animationStartTime) / time);

			yield return null;
		}

		transform.localPosition = toPosition;
		transform.localScale = toScale;

		// Doubling here and halving in doZoomOut return the collider to its original size after
		// each in-and-out pair.
		gameObject.GetComponent<BoxCollider2D>().size = gameObject.GetComponent<BoxCollider2D>().size * 2;

		yield return null;
	}

	IEnumerator doZoomOut()
	{
		float time = 0.2f;
		float animationStartTime = Time.time;

		var from = gameObject.transform.localPosition;
		var to = originalPosition;

		while (Time.time < animationStartTime + time)
		{
			transform.localPosition = Vector3.Lerp(transform.localPosition, originalPosition, (Time.time - animationStartTime) / time);
			transform.localScale = Vector3.Lerp(transform.localScale, originalScale, (Time.time - animationStartTime) / time);

			yield return null;
		}

		// The image snaps to the values recorded in Start, in case the last frame stopped short.
		transform.localPosition = originalPosition;
		transform.localScale = originalScale;

		gameObject.GetComponent<BoxCollider2D>().size = gameObject.GetComponent<BoxCollider2D>().size / 2;

		yield return null;
	}
}
