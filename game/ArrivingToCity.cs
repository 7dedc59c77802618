/*
 * Plays the arrival at a city and then hands over to the tourist center scene. Awake reads the
 * travel mode from the parameter bundle, slowStart shows the matching vehicle, and the vehicle's
 * finished signal comes in through TransportationDone. From there the chain fades the vehicle out
 * and zooms the camera. It then darkens the cover and asks the server which asset bundle holds
 * touristCenterSceneName. It loads that scene from the bundle, fades the cover away and clears
 * this arrival scene's objects. travelWay, assetBundleName and assetBundleServer carry state
 * between these steps.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;
using System.Linq;
using AssetBundles;
using ExtensionMethods;

public class ArrivingToCity : MonoBehaviour {

	public TransportationTypes transportationType;
	public Vector3 ZoomPosition;
	public float ZoomScale = 2;
	public string touristCenterSceneName;
	public GameObject ArrivingVehiclesParent;
	/// <summary>
	/// The vehicle picked in slowStart. TransportationDoneAnimator later fades and hides it without
	/// a null check, so it must be set and must carry an AlphaScript.
	/// </summary>
	private GameObject CurrentIncomingObject;
	public GameObject incomingAirplane;
	public GameObject incomingBoat;
	public GameObject incomingTrain;
	public GameObject incomingBus;

	public GameObject fadeInCover;
	public GameObject CameraHandlerObject;
	public GameObject BackgroundObjects;
	public GameObject wideScreen;
	TransportationTypes travelWay;
	/// <summary>
	/// Both are filled from the get_asset_bundle reply before initialize runs, and initialize reads
	/// them.
	/// </summary>
	string assetBundleName;
	string assetBundleServer;

	void Awake() {
		// The cover starts shown, so the scene opens hidden until slowStart animates it.
		fadeInCover.SetActive (true);
		wideScreen = (GameObject)Instantiate (Resources.Load ("GlobalResources/All/WideScreen"));
		wideScreen.transform.parent = gameObject.transform;
		travelWay = TransportationTypes.FLIGHT;
		// The bundle is cleared right after it is read, so its values reach only this scene.
		// travelWay stays FLIGHT when there is no bundle, no key, or a value TryParse rejects. A
		// parsed integer is cast straight to the enum.
		var parameterBundle = ParameterPassing.GetParameterBundle();
		ParameterPassing.ClearParameters ();
		if(parameterBundle != null) {
			if (parameterBundle.ContainsKey ("transportation_type")) {
				var travelWayInt = 1;
				if (int.TryParse (parameterBundle ["transportation_type"], out travelWayInt)) {
					travelWay = (TransportationTypes)travelWayInt;
				}


			} else {
				travelWay = TransportationTypes.FLIGHT;
			}
		}
		GlobeScript.Travelling = false;
	}

	public void Start() {
		// Missing references fall back to the CameraHandler instance and to a child named
		// BackgroundObjects, which must then exist.
		if (CameraHandlerObject == null) {
			CameraHandlerObject = CameraHandler.Instance(gameObject).gameObject;
		}
		if (BackgroundObjects == null) {
			BackgroundObjects = gameObject.transform.Find ("BackgroundObjects").gameObject;
		}
		StartCoroutine (slowStart ());


	}

	IEnumerator slowStart() {
		// Exactly one vehicle is made active for the chosen mode, and any mode other than FLIGHT,
		// BUS or TRAIN shows the boat. Only the train object is null-checked, so a scene may leave
		// it unassigned; a TRAIN arrival then has no current object, and the check below skips the
		// fade.
		if (travelWay == TransportationTypes.FLIGHT) {
			CurrentIncomingObject = incomingAirplane;
			incomingAirplane.SetActive (true);
			incomingBoat.SetActive (false);
			incomingBus.SetActive (false);
			if (incomingTrain) {
				incomingTrain.SetActive (false);
			}
		} else if (travelWay == TransportationTypes.BUS) {
			CurrentIncomingObject = incomingBus;
			incomingBus.SetActive (true);
			incomingAirplane.SetActive (false);
			incomingBoat.SetActive (false);
			if (incomingTrain) {
				incomingTrain.SetActive (false);
			}
		} else if (travelWay == TransportationTypes.TRAIN) {
			CurrentIncomingObject = incomingTrain;
			if (incomingTrain) {
				incomingTrain.SetActive (true);
			}
			incomingAirplane.SetActive (false);
			incomingBoat.SetActive (false);
			incomingBus.SetActive (false);
		} else {
			CurrentIncomingObject = incomingBoat;
			incomingBoat.SetActive (true);
			if (incomingTrain) {
				incomingTrain.SetActive (false);
			}

			incomingBus.SetActive (false);
			incomingAirplane.SetActive (false);
		}
		if (CurrentIncomingObject != null) {
			if (CurrentIncomingObject.GetComponent<AlphaScript> () != null) {
				CurrentIncomingObject.GetComponent<AlphaScript> ().Animate (0, 1, 0.8f);
			}
		}
		// One second after the vehicle's animation starts, the cover's AlphaScript animation runs.
		yield return Yielders.Get(1f);
		if (fadeInCover != null) {
			if (fadeInCover.GetComponent<AlphaScript> () != null) {
				fadeInCover.GetComponent<AlphaScript> ().Animate (1,0.4f,4);
			}
		}

	}
	public void TransportationDone() {
		StartCoroutine (TransportationDoneAnimator ());

	}

	/// <summary>
	/// Waits 0.3 s, the length of the vehicle's alpha animation, before hiding it, then gives the
	/// camera zoom two seconds before the tourist center load begins.
	/// </summary>
	public IEnumerator TransportationDoneAnimator() {
		CurrentIncomingObject.GetComponent<AlphaScript>().Animate(1,0,0.3f);
		yield return Yielders.Get(0.3f);
		CurrentIncomingObject.SetActive (false);
		CameraHandler.Instance (gameObject).ZoomToPoint(CameraHandlerCameraType.OrthographicCamera, ZoomPosition, ZoomScale);

		yield return Yielders.Get (2f);
		StartCoroutine(openTouristCenter());
	}
	IEnumerator openTouristCenter() {
		print ("openTouristCenter");
		// Each frame lerps from the cover's current alpha rather than the alpha at the start, so
		// the rise slows as it nears 1. For example, from 0.4 at t = 0.5 it becomes 0.7, and the
		// next frame starts from 0.7.
		float duration = 1f;
		float t = 0f;
		while(t < duration)
		{
			Color originalC = fadeInCover.GetComponent<SpriteRenderer>().color;
			Color c = fadeInCover.GetComponent<SpriteRenderer>().color;
			c.a = Mathf.Lerp(originalC.a, 1f, t/duration);
			fadeInCover.GetComponent<SpriteRenderer>().color = c;

			yield return null;
			t += Time.deltaTime;
		}
		Destroy (wideScreen);
		if (CameraHandlerObject != null) {
			CameraHandlerObject.name = "Cameras (OLD)";
		}

		// Asks the server for the bundle holding the scene named in "s". A reply leads on to
		// initialize only when success is true, the code parses to 0 and data holds both bundle
		// keys. Any other reply ends the chain here, with the cover as the fade left it.
		var parameters = new Dictionary<string, string> ();
		parameters.Add ("s", touristCenterSceneName);
		WwwManager.DoPost (WwwManager.API_URL + "get_asset_bundle.php", parameters, delegate(string results) {
			if (results != null) {
				var json = Json.Deserialize (results) as IDictionary;

				var success = false;
				if (json.Contains ("success")) {
					success = (bool)json ["success"];
				}
				if (success) {
					var number = -1;
					if(int.TryParse(json["code"]+"",out number)) {
						if(number == 0) {
							var data = json["data"] as IDictionary;
							if(data.Contains("asset_bundle_name") && data.Contains("asset_bundle_server")) {
								assetBundleServer = data["asset_bundle_server"]+"";
								assetBundleName = data["asset_bundle_name"]+"";
								StartCoroutine (initialize ());
							}
						}
					}

				}
			}
		},false);
	}
	protected IEnumerator initialize()
	{
		// Initialization is awaited before the level load starts. A null request means there is
		// nothing to wait for.
		AssetBundleManager.SetSourceAssetBundleURL(assetBundleServer + LoadingSceneScript.ASSET_BUNDLE_SERVER_PATH);
		var request = AssetBundleManager.Initialize();
		if (request != null)
			yield return StartCoroutine(request);
		StartCoroutine (initializeLevelAsync ());
	}
	protected IEnumerator initializeLevelAsync()
	{
		float startTime = Time.realtimeSinceStartup;
		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync(assetBundleName, touristCenterSceneName,true);
		// A null load operation ends the coroutine and leaves the arrival objects in place.
		if (request == null)
			yield break;
		yield return StartCoroutine(request);
		// Once the tourist center scene is in, the arrival camera and background are destroyed.
		// This object is pushed back to z 100, and then the cover fades from 1 to 0 over one
		// second.
		Destroy (CameraHandlerObject);
		Destroy (BackgroundObjects);
		gameObject.transform.position = new Vector3 (gameObject.transform.position.x, gameObject.transform.position.y, 100);
		fadeInCover.transform.localPosition = new Vector3 (fadeInCover.transform.position.x, fadeInCover.transform.position.y, -109);
		float duration = 1f;
		float t = 0f;
		while(t < duration)
		{
			Color c = fadeInCover.GetComponent<SpriteRenderer>().color;
			c.a = Mathf.Lerp(1f, 0, t/duration);
			fadeInCover.GetComponent<SpriteRenderer>().color = c;

			yield return null;
			t += Time.deltaTime;
		}
		// After the fade, this object is moved away to (1000, 1000, 1000) rather than destroyed,
		// and only the vehicles parent is removed.
		gameObject.transform.position =  new Vector3(1000,1000, 1000);
		Destroy(ArrivingVehiclesParent);
	}
}
