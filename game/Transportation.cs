/*
 * Completes a trip on the server and moves on to the destination's arrival scene. Start reads the
 * ticket, destination and mode from the parameter bundle and at once runs endTransportation.
 * endTransportation posts them to travel.php and retries every five seconds while no reply comes.
 * On success it passes the mode on through ParameterPassing and runs loadNewLevel. That coroutine
 * fades the cover in, loads "ArrivingTo" plus the returned scene name additively, fades out and
 * destroys this object. setTravelSettings picks the shown vehicle, and startAnimation zooms both
 * cameras toward the first travel point.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class Transportation : MonoBehaviour {

	public GameObject fadeInCover;
	public TransportationNetwork transportationNetwork;
	public GameObject transportationVehicle;
	public GameObject airPlane;
	public Sprite reversedAirplaneSprite;
	public GameObject airPlaneShadow;
	public GameObject boat;
	public GameObject train;
	public GameObject trainWagon;
	public GameObject bus;
	public GameObject[] travelPoints;
	public GameObject travelLine;
	public TransportationTypes travelType;
	private bool done;
	private bool endTransportationStarted;
	Vector3 centerPoint;
	float distanceToMiddle;
	Camera mainCamera;
	Camera persCamera;
	Transform target;
	Vector3 position1;
	Vector3 position2;
	private float speed = 2f;
	Vector3 vehicleStartSize;
	Vector3 lastTravelLine;
	Vector2 zoomCenter;
	float cameraStartSize;
	float persCameraStartSize;
	Vector3 cameraStartPosition;
	float lastZoomDistance = float.PositiveInfinity;
	float maxZoomIn = 30;
	bool startAnimationSeen;
	float zoomSpeed = 2;
	int travelPointNumber = 1;
	bool traveling;
	float distanceToNext;
	bool reversedAirplaneRoute;
	float relativeTimeToDistance;
	long userTicketId;
	long fromLocationId;
	long toLocationId;
	TransportationTypes transportationType;

	void Start () {
		var parameterBundle = ParameterPassing.GetParameterBundle();

		// The bundle is read but not cleared here. Only when user_ticket_id is present are the
		// other keys indexed, so they must be present too. A failed parse leaves the id at 0 and
		// overwrites the default type of 1 with 0, since TryParse always writes its out value.
		if(parameterBundle != null) {
			if (parameterBundle.ContainsKey ("user_ticket_id")) {
				long.TryParse(parameterBundle["user_ticket_id"], out userTicketId);
				long.TryParse(parameterBundle["from_location_id"], out fromLocationId);
				long.TryParse(parameterBundle["to_location_id"], out toLocationId);
				int travelTransportationTypeInt = 1;
				// The current city becomes the destination before the server confirms the trip.
				Player.currentCityId = toLocationId;
				int.TryParse(parameterBundle["transportation_type"], out travelTransportationTypeInt);
				transportationType = (TransportationTypes)travelTransportationTypeInt;
			}
		}
		// Runs even without a bundle, in which case the ticket, city and type are all sent as 0.
		StartCoroutine (endTransportation ());
	}

	void Update () {
	}

	public void setTravelSettings(long city1_id, long city2_id, TransportationTypes travelType) {
		this.travelType = travelType;
		// Records the chosen vehicle's starting scale and shows only that vehicle. An unmatched
		// type changes nothing.
		if (travelType == TransportationTypes.FLIGHT) {
			vehicleStartSize = airPlane.transform.localScale;
			boat.SetActive (false);
			bus.SetActive (false);
			train.SetActive (false);
			trainWagon.SetActive (false);
			airPlane.SetActive (true);
		} else if (travelType == TransportationTypes.BOAT) {
			vehicleStartSize = boat.transform.localScale;
			train.SetActive (false);
			bus.SetActive (false);
			trainWagon.SetActive (false);
			airPlane.SetActive (false);
			boat.SetActive (true);
		} else if (travelType == TransportationTypes.TRAIN) {
			vehicleStartSize = train.transform.localScale;
			bus.SetActive (false);
			airPlane.SetActive (false);
			boat.SetActive (false);
			train.SetActive (true);
			trainWagon.SetActive (true);
		} else if (travelType == TransportationTypes.BUS) {
			vehicleStartSize = bus.transform.localScale;
			airPlane.SetActive (false);
			trainWagon.SetActive (false);
			train.SetActive (false);
			boat.SetActive (false);
			bus.SetActive (true);
		}
		// A flight needs at least two travel points. A westward route, where the first point lies
		// to the right of the second, swaps in the reversed plane sprite.
		if (travelType == TransportationTypes.FLIGHT) {
			if (travelPoints [0].transform.position.x > travelPoints [1].transform.position.x) {
				reversedAirplaneRoute = true;
				airPlane.GetComponent<SpriteRenderer> ().sprite = reversedAirplaneSprite;
			}
		}
	}

	/// <summary>
	/// Over zoomSpeed seconds, it lerps the orthographic size and the field of view toward
	/// maxZoomIn and moves both cameras toward the first travel point. For example, at 1 s of 2,
	/// the size is halfway between its start and 30. traveling turns on 0.4 s after the zoom ends.
	/// </summary>
	IEnumerator startAnimation() {
		float startTime = Time.time;
		Vector3 persCameraRotationStart = persCamera.transform.rotation.eulerAngles;
		while (Time.time - startTime < zoomSpeed) {
			mainCamera.GetComponent<Camera>().orthographicSize = Mathf.Lerp (cameraStartSize, maxZoomIn, (Time.time - startTime) / zoomSpeed);
			Vector3 cameraPositionEnd = new Vector3 (travelPoints [0].transform.position.x, travelPoints [0].transform.position.y, mainCamera.transform.position.z);
			mainCamera.transform.position = Vector3.Lerp (cameraStartPosition, cameraPositionEnd, (Time.time - startTime)/zoomSpeed);

			persCamera.GetComponent<Camera>().fieldOfView = Mathf.Lerp (persCameraStartSize, maxZoomIn, (Time.time - startTime) / zoomSpeed);
			Vector3 persCameraPositionEnd = new Vector3 (travelPoints [0].transform.position.x, 0, -7f);
			persCamera.transform.position = Vector3.Lerp (cameraStartPosition, persCameraPositionEnd, (Time.time - startTime)/zoomSpeed);
			Vector3 persCameraRotationEnd = new Vector3 (-20.83f, 0, -0);
			persCamera.transform.eulerAngles = Vector3.Lerp (persCameraRotationStart, persCameraRotationEnd, (Time.time - startTime)/zoomSpeed);

			yield return null;
		}
		yield return Yielders.Get (0.4f);
		traveling = true;
	}

	/// <summary>
	/// The flag makes repeat calls exit, so the ticket is sent only once; a post that fails clears
	/// it and is tried again after a pause.
	/// </summary>
	IEnumerator endTransportation() {
		if (endTransportationStarted) {
			yield break;
		}
		endTransportationStarted = true;
		var wwwForm = new Dictionary<string, string> ();
		// The form sends the ticket id as "ut", the destination as "c" and the mode as "t".
		wwwForm.Add ("ut", userTicketId+"");

		wwwForm.Add ("c", toLocationId+"");
		wwwForm.Add ("t", ((int)transportationType)+"");
	
		WwwManager.DoPost (WwwManager.API_URL + "travel.php", wwwForm, delegate(string results) {
			// With no reply, clearing the flag lets the retry, five seconds later, pass the guard
			// and post again.
			if (results == null) {
				endTransportationStarted = false;
				StartCoroutine (retryEndTransportation ());
				return;
			}
			var json = Json.Deserialize (results) as IDictionary;
			// The non-generic IDictionary indexer gives null for a missing key, so a reply without
			// "error" takes the success branch. An error reply is only logged: the flag stays set,
			// and no retry follows.
			if (json ["error"] != null) {
				Debug.Log ("ERROR");
			} else {
				var data = (json ["data"]) as IDictionary;
				// ArrivingToCity.Awake reads this value to choose which vehicle arrives.
				ParameterPassing.PutParameter("transportation_type", ((int)transportationType)+"");
				var sceneName = data["scene_name"]+"";
				Player.currentCitySceneName = sceneName;
				if (TravelTicketsManager.Instance != null) {
					TravelTicketsManager.Instance.ActiveTravelWay = null;
				}
				// Started by method name, which passes the scene name as the single argument.
				StartCoroutine("loadNewLevel",sceneName);

			}
		}, false);
	}

	IEnumerator retryEndTransportation() {
		yield return Yielders.Get (5f);
		StartCoroutine (endTransportation ());
	}

	/// <summary>
	/// The cover fades from 0 to 1 regardless of its current alpha. The loaded scene must contain
	/// an object named ArrivalCity with an ArrivingToCity component. For example, scene_name X
	/// loads ArrivingToX.
	/// </summary>
	IEnumerator loadNewLevel(string levelName) {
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
		// done is set and traveling cleared once the screen is covered, before the load starts.
		done = true;
		traveling = false;
		AsyncOperation async = SceneManager.LoadSceneAsync("ArrivingTo" + levelName, LoadSceneMode.Additive);
		yield return async;
		GameObject.Find ("ArrivalCity").GetComponent<ArrivingToCity> ().transportationType = travelType;
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, 100);
		fadeInCover.transform.localPosition = new Vector3 (fadeInCover.transform.position.x, fadeInCover.transform.position.y, -109);
		t = 0f;
		while(t < duration)
		{
			Color c = fadeInCover.GetComponent<SpriteRenderer>().color;
			c.a = Mathf.Lerp(1f, 0f, t/duration);
			fadeInCover.GetComponent<SpriteRenderer>().color = c;

			yield return null;
			t += Time.deltaTime;
		}
		// Removes the travel scene only after the cover has faded back out over the arrival.
		Destroy (gameObject);
	}

	/// <summary>
	/// Returns A moved one unit toward B, not the midpoint. For example, A = (0,0,0) and B =
	/// (4,0,0) give (1,0,0). When A equals B, Normalize gives zero and the result is A.
	/// </summary>
	public Vector3 getCenterPoint(Vector3 A, Vector3 B){
		return Vector3.Normalize (B - A) + A;
	}
}
