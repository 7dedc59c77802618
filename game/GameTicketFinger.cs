/*
 * Makes the object pulse to draw attention. It scales between its starting size and 1.1 and back,
 * with half a second per leg, and each leg starts a fresh coroutine. Once the PlayerPrefs flag
 * USED_GAME_TICKET is 1, it shrinks to zero in half the time and deactivates. Awake and Update
 * also hide it at once when that flag is set.
 */
using UnityEngine;
using System.Collections;

public class GameTicketFinger : MonoBehaviour {
	void Awake () {
		if (PlayerPrefs.GetInt("USED_GAME_TICKET", 0) == 1 ) {
			gameObject.SetActive(false);
		}
	}
	
	void Start () {
		StartCoroutine(doAnimate(gameObject.transform.localScale, new Vector3(1.1f,1.1f,1), 500f/1000f));
	}
	
	// Update is called once per frame
	void Update () {
		if (PlayerPrefs.GetInt("USED_GAME_TICKET", 0) == 1 ) {
			// Deactivating the GameObject also stops the running pulse coroutine.
			gameObject.SetActive(false);
		}
	}

	private IEnumerator doAnimate(Vector3 fromScale, Vector3 toScale, float time) {
		float animationStartTime = Time.time;

		while (Time.time < animationStartTime + time) {
			Vector3 scale = Vector3.Lerp(fromScale, toScale, (Time.time - animationStartTime) / time);
			gameObject.transform.localScale = scale;
			yield return null;
		}

		yield return null;

		if( PlayerPrefs.GetInt("USED_GAME_TICKET", 0) == 1 ) {
			animationStartTime = Time.time;
			// The shrink leg uses half the leg time, so 0.5s becomes 0.25s.
			time /= 2;

			while (Time.time < animationStartTime + time) {
				Vector3 scale = Vector3.Lerp(toScale, Vector3.zero, (Time.time - animationStartTime) / time);
				gameObject.transform.localScale = scale;
				yield return null;
			}

			yield return null;
			gameObject.SetActive(false);			
		} else {
			// Swapping the from and to scales makes alternate legs grow and shrink.
			StartCoroutine(doAnimate(toScale, fromScale, time));
		}
	}

	private IEnumerator hideAnimate(Vector3 fromScale, Vector3 toScale, float time) {
		float animationStartTime = Time.time;

		while (Time.time < animationStartTime + time) {
			Vector3 scale = Vector3.Lerp(fromScale, toScale, (Time.time - animationStartTime) / time);
			gameObject.transform.localScale = scale;
			yield return null;
		}

		yield return null;
		gameObject.SetActive(false);		
	}
}
