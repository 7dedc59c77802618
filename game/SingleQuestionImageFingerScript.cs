/*
 * Pulses a hint finger over the question image until SINGLEQUESTION_IMAGE_FINGER_SEEN is set,
 * which happens on any click of the zoom script. Awake and Update hide the finger whenever the
 * flag is 1. doAnimate scales between the starting scale and 1.1 over half a second, then starts
 * itself again with the two scales swapped. If it finds the flag at the end of a cycle, it shrinks
 * the finger to zero in half the time and deactivates it.
 */
using UnityEngine;
using System.Collections;

public class SingleQuestionImageFingerScript : MonoBehaviour
{
	void Awake()
	{
		if (PlayerPrefs.GetInt("SINGLEQUESTION_IMAGE_FINGER_SEEN", 0) == 1)
		{
			gameObject.SetActive(false);
		}
	}

	// Use this for initialization
	void Start()
	{
		StartCoroutine(doAnimate(gameObject.transform.localScale, new Vector3(1.1f, 1.1f, 1f), 0.5f));
	}

	void Update()
	{
		if (PlayerPrefs.GetInt("SINGLEQUESTION_IMAGE_FINGER_SEEN", 0) == 1)
		{
			gameObject.SetActive(false);
		}
	}

	private IEnumerator doAnimate(Vector3 fromScale, Vector3 toScale, float time)
	{
		float animationStartTime = Time.time;

		// t runs from 0 toward 1 but can stop just short of it, so the last frame may not reach
		// toScale exactly.
		while (Time.time < animationStartTime + time)
		{
			var scale = Vector3.Lerp(fromScale, toScale, (Time.time - animationStartTime) / time);
			transform.localScale = scale;

			yield return null;
		}

		yield return null;

		if (PlayerPrefs.GetInt("SINGLEQUESTION_IMAGE_FINGER_SEEN", 0) == 1)
		{
			animationStartTime = Time.time; 
			time = time / 2; // make it a little quicker
			while (Time.time < animationStartTime + time)
			{
				var scale = Vector3.Lerp(toScale, Vector3.zero, (Time.time - animationStartTime) / time);
				transform.localScale = scale;

				yield return null;
			}

			yield return null;

			gameObject.SetActive(false);
		}
		else
		{
			// Each cycle starts a fresh coroutine with from and to swapped, so the pulse continues
			// until the flag is set or the object is deactivated.
			StartCoroutine(doAnimate(toScale, fromScale, time));
		}
	}

	/// <summary>
	/// Lerps the scale over time, then deactivates the object, like the shrink branch of doAnimate.
	/// </summary>
	private IEnumerator hideAnimate(Vector3 fromScale, Vector3 toScale, float time)
	{
		float animationStartTime = Time.time;

		while (Time.time < animationStartTime + time)
		{
			var scale = Vector3.Lerp(fromScale, toScale, (Time.time - animationStartTime) / time);
			transform.localScale = scale;

			yield return null;
		}

		yield return null;

		gameObject.SetActive(false);
	}
}
