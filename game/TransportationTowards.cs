/*
 * Spins the globe toward a target and then moves on to the destination's arrival scene. Start
 * resets the globe's rotation, hides the bullseye, posts to travel.php with an empty form to learn
 * the scene name, and rotates the globe to target over ten seconds before showing the bullseye.
 * loadNewLevel does nothing until the reply has stored a scene name. After that it fades the cover
 * in, loads "ArrivingTo" plus that name additively, removes the Cameras child, fades the cover out
 * and destroys this object.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class TransportationTowards : MonoBehaviour {

	public GameObject Globe;
	public GameObject BullsEye;
	public Vector3 target;
	public float speed;
	public bool spinngingDone;
	public bool done;
	public bool traveling;
	public bool endTransportationStarted;
	public GameObject fadeInCover;
	public TransportationTypes travelType;


	private string sceneName;


	// Use this for initialization
	void Start () {
		Globe.transform.rotation = Quaternion.identity;
		BullsEye.SetActive (false);
		StartCoroutine (getSceneName());
		StartCoroutine(doRotateMe(10));
	}

	// Update is called once per frame
	void Update () {

	}

	private IEnumerator doRotateMe(float inTime)
	{
		Quaternion fromAngle = Globe.transform.rotation;
		Quaternion toAngle = Quaternion.Euler(target);
		// t advances by deltaTime/inTime, so the turn lasts inTime seconds. For example, at 60
		// frames per second over 10 s, each frame adds about 0.0017.
		for(float t = 0f; t < 1; t += Time.deltaTime/inTime)
		{
			Globe.transform.rotation = Quaternion.Lerp(fromAngle, toAngle, t);
			yield return null;
		}
		BullsEye.SetActive (true);
	}

	private IEnumerator getSceneName() {
		var dict = new Dictionary<string,string> ();

		// sceneName is set only when the reply has no error entry. The coroutine yields once and
		// ends without waiting for that reply.
		WwwManager.DoPost (WwwManager.API_URL + "travel.php", dict, delegate(string results) {
			var json = Json.Deserialize (results) as IDictionary;
			if (json["error"] != null) {
				Debug.Log ("ERROR");
			} else {
				var data = (json ["data"]) as IDictionary;
				sceneName = data["scene_name"]+"";
			}
		}, false);
		yield return null;
	}

	public IEnumerator loadNewLevel() {
		// Until the scene name has arrived, a call ends at once and must be repeated later.
		if(string.IsNullOrEmpty(sceneName)) { 
			yield break;
		}
		float duration = 1f;
		if (!fadeInCover.activeInHierarchy) {
			fadeInCover.SetActive (true);
		}
		float t = 0f;
		while(t < duration)
		{
			Color c = fadeInCover.GetComponent<SpriteRenderer>().color;
			c.a = Mathf.Lerp(0f, 1f, t/duration);
			fadeInCover.GetComponent<SpriteRenderer>().color = c;

			yield return null;
			t += Time.deltaTime;
		}
		done = true;
		traveling = false;
		// The Cameras child must exist. It is looked up before the additive load and destroyed
		// only after the load finishes.
		GameObject Cameras = gameObject.transform.Find ("Cameras").gameObject;
		AsyncOperation async = SceneManager.LoadSceneAsync("ArrivingTo" + sceneName, LoadSceneMode.Additive);
		yield return async;
		Destroy (Cameras);
		// The loaded scene must contain an object named ArrivalCity with an ArrivingToCity
		// component.
		GameObject.Find ("ArrivalCity").GetComponent<ArrivingToCity> ().transportationType = travelType;
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, -100);
		fadeInCover.transform.localPosition = new Vector3 (fadeInCover.transform.position.x, fadeInCover.transform.position.y, 91);
		t = 0f;
		while(t < duration)
		{
			Color c = fadeInCover.GetComponent<SpriteRenderer>().color;
			c.a = Mathf.Lerp(1f, 0f, t/duration);
			fadeInCover.GetComponent<SpriteRenderer>().color = c;

			yield return null;
			t += Time.deltaTime;
		}
		// Destroyed only after the cover has faded back to 0 over the arrival scene.
		Destroy (gameObject);
	}
}
