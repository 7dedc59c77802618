/*
 * Keeps a stack of popup scenes loaded additively over the current scene, either from the build's
 * scene list or from an asset bundle whose name and server come back from a post request. Each
 * loaded scene's root object is found by the scene's name, moved onto the top layer, given a
 * sorting order above the previous popup, parented under this object and appended to Popups, whose
 * last entry is the front popup. Update drops destroyed entries from the end of that list, brings
 * the next popup back in, and shows or hides the background overlay depending on whether popups
 * remain. For 0.4 seconds after an accepted ShowPopup call, further ShowPopup and ClosePopup calls
 * are ignored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using MiniJSON;
using AssetBundles;

public class PopupsManager : MonoBehaviour {
	/// <summary>
	/// Assigned by Awake and Start, or created on demand by the Instance getter.
	/// </summary>
	private static PopupsManager instance = null;
	/// <summary>
	/// Stack of open popup roots; the last entry is the one in front, and a destroyed entry
	/// compares equal to null until it is pruned from the end.
	/// </summary>
	public IList<GameObject> Popups;
	public bool Loading;
	public AlphaScript Background;
	public bool backgroundVisible = false;
	public GameObject LoadingTimeglass;

	/// <summary>
	/// Set by ShowOverlayPre while an asset bundle popup loads, so an empty Popups list does not
	/// hide the overlay before the popup arrives; hideOverlay clears it.
	/// </summary>
	bool preOverlayShowing = false;
	/// <summary>
	/// When false, the next showOverlay marks the background visible without fading it in, then
	/// resets this to true so it applies once.
	/// </summary>
	bool shouldAutoShowBlackBg;

	bool blockClicks = false;
	Camera popupCamera = null;

	// Asset bundles
	private string assetBundleName;
	private string assetBundleServer;

	public static PopupsManager Instance
	{
		get
		{
			// With no instance, instantiates the PopupsScaler prefab (under SceneContainer when
			// one is found) and the PopUps prefab inside it, then takes that object's
			// PopupsManager.
			if(instance == null)
			{
				GameObject popupsScaler;
				GameObject sceneContainer = GameObject.Find ("SceneContainer");
				GameObject sceneContainerScaler = null;
				if(sceneContainer != null)
				{
					sceneContainerScaler = (GameObject) Instantiate (Resources.Load<GameObject> ("GlobalResources/All/PopupsScaler"),sceneContainer.transform);
				}
				else
				{
					sceneContainerScaler = (GameObject) Instantiate (Resources.Load<GameObject> ("GlobalResources/All/PopupsScaler"));
				}
				popupsScaler = (GameObject) Instantiate( Resources.Load<GameObject>( "GlobalResources/All/PopUps"), sceneContainerScaler.transform);
				popupsScaler.transform.localScale = Vector3.one;
				if(popupsScaler != null){
					instance = popupsScaler.GetComponent<PopupsManager> ();
				}
			}

			return PopupsManager.instance;
		}

		set
		{
			PopupsManager.instance = value;
		}
	}
		
	// Use this for initialization
	void Awake () {
		instance = this;
		// Every method that touches Popups relies on this list existing.
		this.Popups = new List<GameObject> ();
	}

	void Start(){
		Instance = this;

		// Update retries this lookup each frame while the camera is still null.
		popupCamera = CameraHandler.Instance (gameObject).OrthographicTopCamera.GetComponent<Camera>();
	}



	// Update is called once per frame
	void Update () {
		if (popupCamera == null) {
			popupCamera = CameraHandler.Instance (gameObject).OrthographicTopCamera.GetComponent<Camera>();
		}

		if (this.Popups != null && this.Popups.Count > 0) {
			// Only the last entry is checked, so several destroyed popups are pruned one per
			// frame; the popup beneath is brought back with MoveIn.
			if (this.Popups.LastOrDefault () == null) {
				this.Popups.RemoveAt (this.Popups.Count - 1);

				if (this.Popups.Count > 0) {
					if (this.Popups [this.Popups.Count - 1].GetComponent<Popup>() != null) {
						this.Popups [this.Popups.Count - 1].GetComponent<Popup>().MoveIn ();
					}
				} else if (this.backgroundVisible && !this.preOverlayShowing) {
					this.hideOverlay ();
				}
			} else {
				
				// A live popup is on top, so the overlay is shown if it is not already.
				if (!this.backgroundVisible) {
					this.showOverlay ();
				}
			}
		}

		// Negates the camera's x and y each frame and keeps z; a camera at (3, -2) puts this
		// object at (-3, 2).
		this.transform.position = new Vector3(popupCamera.transform.position.x * -1f, popupCamera.transform.position.y * -1f, this.transform.position.z); 
	}

	/// <summary>
	/// fromPosition is where the popup is placed before tweening to its local origin when
	/// setPosition is true.
	/// </summary>
	public void ShowPopup(String sceneName, Vector3 fromPosition, bool autoShowBlackBg = true, bool setPosition = true){
		
		if (CityPinchController.Instance != null) {
			CityPinchController.Instance.DefaultZoom ();
		}
		// The view is logged before the block check, so it is recorded even when the call is then
		// ignored.
		GoogleAnalyticsManager.Instance.LogView ("Popup - " + sceneName + " - " + Player.currentCitySceneName);

        if (!blockClicks) {

			shouldAutoShowBlackBg = autoShowBlackBg;

			// The current front popup steps aside before the new one loads on top of it.
			if (this.Popups.Count > 0 && this.Popups [this.Popups.Count - 1].GetComponent<Popup>() != null) {
				this.Popups [this.Popups.Count - 1].GetComponent<Popup>().MoveAside ();
			}

			StartCoroutine (showPopup (sceneName, fromPosition, setPosition));

			StartCoroutine (blockClicksTemporary ());
		}
	}

	public void ShowPopup(String sceneName, bool autoShowBlackBg = true, bool setPosition = true){
		ShowPopup (sceneName, Vector3.zero, autoShowBlackBg, setPosition);
	}

	/// <summary>
	/// Shows the hourglass and a held overlay at once, asks the server for the bundle serving
	/// sceneName, and on success starts initialize; this path does not check blockClicks.
	/// </summary>
	public void ShowAssetBundlePopup(String sceneName, bool autoShowBlackBg = true, bool setPosition = true){
		Loading = true;

		if (CityPinchController.Instance != null) {
			CityPinchController.Instance.DefaultZoom ();
		}

		LoadingTimeglass.SetActive (true);
		Loading = true;

		ShowOverlayPre ();

		if (this.Popups.Count > 0 && this.Popups [this.Popups.Count - 1].GetComponent<Popup>() != null) {
			this.Popups [this.Popups.Count - 1].GetComponent<Popup>().MoveAside ();
		}

		Dictionary<String, String> parameters = new Dictionary<string, string>();
		parameters.Add("s", sceneName);

		WwwManager.DoPost(WwwManager.API_URL + "get_asset_bundle.php", parameters, delegate(string results) {
			// A null response undoes the loading state in the same way as the failure branches
			// below.
			if( results != null ){
				IDictionary data = (IDictionary)Json.Deserialize(results);
				// A response without "success" counts as failure; only success with code 0 and
				// both bundle fields continues.
				bool success = data.Contains("success") ? (bool)data["success"] : false;
				if(success){
					int responseCode = -1;
					// Appending an empty string turns the value into text, so TryParse accepts a
					// JSON number or a numeric string.
					if( int.TryParse(data["code"] + string.Empty, out responseCode) ){
						if( responseCode == 0 ){
							IDictionary dataPayload = (IDictionary)data["data"];
							if( dataPayload.Contains("asset_bundle_name") && dataPayload.Contains("asset_bundle_server") ){

								assetBundleServer = dataPayload["asset_bundle_server"] + string.Empty;
								assetBundleName = dataPayload["asset_bundle_name"] + string.Empty;

								// Loading texts for the current locale replace the progress bar's
								// texts; when the locale is absent the existing texts stay.
								if(dataPayload["loading_texts"] != null){
									IDictionary loadingTextsData = (IDictionary)dataPayload["loading_texts"];
									string current_language = I2.Loc.ScriptLocalization.Get("LOCALE_ID");
									if(loadingTextsData.Contains(current_language)){
										SceneLoadingScript.Instance.TextProgressBar.SetTexts((IList)loadingTextsData[current_language]);
									}
								}

								StartCoroutine(initialize(sceneName));
							}else{
								// Each failure branch turns off the hourglass, hides the overlay
								// (which also clears preOverlayShowing) and clears Loading.
								LoadingTimeglass.SetActive (false);
								hideOverlay ();
								Loading = false;
							}
						}else{
							LoadingTimeglass.SetActive (false);
							hideOverlay ();
							Loading = false;
						}
					}else{
						LoadingTimeglass.SetActive (false);
						hideOverlay ();
						Loading = false;
					}
				}else{
					LoadingTimeglass.SetActive (false);
					hideOverlay ();
					Loading = false;
				}
			}else{
				LoadingTimeglass.SetActive (false);
				hideOverlay ();
				Loading = false;
			}
		}, false);
	}

	protected IEnumerator initialize(string sceneName)
	{
		// Initialize AssetBundleManifest which loads the AssetBundleManifest object.
		AssetBundleManager.SetSourceAssetBundleURL (this.assetBundleServer + LoadingSceneScript.ASSET_BUNDLE_SERVER_PATH);
		// Waits for the bundle manifest from the server set above before loading the scene.
		var request = AssetBundleManager.Initialize ();
		if (request != null)
			yield return StartCoroutine (request);

		// Load level
		StartCoroutine(initializeLevelAsync(sceneName));
	}

	/// <summary>
	/// Loads the scene from the bundle, waits for the operation and the end of that frame, then
	/// sets it up like a built-in popup.
	/// </summary>
	protected IEnumerator initializeLevelAsync (string sceneName)
	{
		float startTime = Time.realtimeSinceStartup;

		AssetBundleLoadOperation request = AssetBundleManager.LoadLevelAsync (this.assetBundleName, sceneName, true);
		if (request == null)
			yield break;

		yield return StartCoroutine(request);
		yield return new WaitForEndOfFrame ();

		SetupAssetBundleScene (sceneName, Vector3.zero, true);
	}

	/// <summary>
	/// Holds blockClicks for 0.4 seconds, so a double tap cannot load or close twice.
	/// </summary>
	private IEnumerator blockClicksTemporary(){
		blockClicks = true;


		yield return Yielders.Get (0.4f);

		blockClicks = false;
	}

	/// <summary>
	/// With no argument closes the front popup; returns when the list is empty or the popup has
	/// DisableClosing set.
	/// </summary>
	public void ClosePopup(GameObject popupToClose = null)
	{
		if (!blockClicks) {

			if (popupToClose == null) {
				if (this.Popups.Count > 0) {
					popupToClose = this.Popups [this.Popups.Count - 1];
				} else {
					return;
				}
			}

			if (popupToClose == null) {
				return;
			}

			if (popupToClose.GetComponent<Popup> () != null && popupToClose.GetComponent<Popup> ().DisableClosing) {
				return;
			}


			// Removed from the stack before Close runs and renamed with " - CLOSING"; an object
			// without Popup is sent a "Close" message that may have no receiver.
			this.Popups.Remove (popupToClose);
			popupToClose.name = popupToClose.name + " - CLOSING";

			if (popupToClose != null && popupToClose.GetComponent<Popup> () != null) {
				popupToClose.GetComponent<Popup> ().Close ();
			} else if (popupToClose != null) {
				popupToClose.SendMessage ("Close", SendMessageOptions.DontRequireReceiver);
			}

			// Drops a destroyed entry left on top, brings the new top back in, and hides the
			// overlay once nothing remains.
			if (this.Popups.Count > 0) {
				if (this.Popups [this.Popups.Count - 1] == null) {
					this.Popups.RemoveAt (this.Popups.Count - 1);
				}

				if (this.Popups.Count > 0 && this.Popups [this.Popups.Count - 1].GetComponent<Popup>() != null) {
					this.Popups [this.Popups.Count - 1].GetComponent<Popup>().MoveIn ();
				}

				// && binds tighter than ||, so this reads as Popups null, or empty while no
				// pre-overlay is held.
				if (this.Popups == null || this.Popups.Count == 0 && !preOverlayShowing) {
					if (this.backgroundVisible) {
						this.hideOverlay ();
					}
				}
			} else if (this.backgroundVisible) {
				this.hideOverlay ();
			}
		}
	}

	/// <summary>
	/// Forces a faded-in background and holds it until hideOverlay runs.
	/// </summary>
	public void ShowOverlayPre(){
		preOverlayShowing = true;
		shouldAutoShowBlackBg = true;
		this.showOverlay ();
	}

	void showOverlay()
	{
		// CityMusic
		if (CityMusic.Instance != null) {
			if (this.Popups != null && this.Popups.Count > 0) {

				// The first, bottom-most popup decides whether city music is silenced or only
				// tuned down.
				Popup popup = this.Popups.First().GetComponentInChildren<Popup> ();
				if (popup != null && popup.SilenceCityMusic) {
					CityMusic.Instance.Silence ();
				} else {
					CityMusic.Instance.TuneDown ();
				}
			} else {
				CityMusic.Instance.TuneDown ();
			}
		}

		if (shouldAutoShowBlackBg) {
			// Fades from alpha 0 to 1 over 0.4 seconds unless already fully opaque.
			if (Background.alpha != 1f) {
				Background.Animate (0, 1f, 0.4f);
				this.backgroundVisible = true;
			}
		} else {
			shouldAutoShowBlackBg = true;
			this.backgroundVisible = true;
		}



		// The background collider is enabled whether or not the background faded in.
		Background.GetComponent<PopupBackground> ().EnableCollider ();
	}

	void hideOverlay()
	{
		// Logs the city view, restores music, fades the background from its current alpha to 0
		// over 0.4 seconds, disables its collider and refreshes city parameters and fireworks when
		// present.
		GoogleAnalyticsManager.Instance.LogView ("City - " + Player.currentCitySceneName);

        if (CityMusic.Instance != null) {
			CityMusic.Instance.TuneUp ();
		}

		this.backgroundVisible = false;
		preOverlayShowing = false;
		if (Background.alpha > 0f) {
			Background.Animate (Background.alpha, 0, 0.4f);
		}

		Background.GetComponent<PopupBackground> ().DisableCollider ();



		if (ParametersManager.Instance != null) {
			ParametersManager.Instance.Refresh ();
		}

		if (CityFireworks.Instance != null) {
			CityFireworks.Instance.Refresh ();
		}
	}

	private IEnumerator showPopup(String sceneName, Vector3 fromPosition, bool setPosition){
		// Loads at low background priority after unloading unused assets.
		Application.backgroundLoadingPriority = ThreadPriority.Low;
		yield return Resources.UnloadUnusedAssets ();

		AsyncOperation async = SceneManager.LoadSceneAsync (sceneName, LoadSceneMode.Additive);

		// Activation waits until progress reaches 0.9, the point Unity stops at while activation
		// is held; then activation is allowed and awaited before setup.
		async.allowSceneActivation = false;

		while (!async.isDone) {

			if (async.progress >= 0.9f) {
				break;
			}

			yield return null;
		}

		async.allowSceneActivation = true;

		yield return async;

		setupScene (sceneName, fromPosition, setPosition);
	}

	public void SetupAssetBundleScene(String sceneName, Vector3 fromPosition, bool setPosition){
		setupScene(sceneName, fromPosition, setPosition);
	}

	/// <summary>
	/// The loaded scene must contain an object named exactly like the scene; that object becomes
	/// the popup.
	/// </summary>
	private void setupScene(String sceneName, Vector3 fromPosition, bool setPosition){

		GameObject popup = GameObject.Find (sceneName);

		Popup popupScript = popup.GetComponent<Popup>();
		if (popupScript != null) {
			popupScript.startPopOutPosition = fromPosition;
		}


		SetLayerRecursively (popup, LayerMask.NameToLayer("TopLayer"));

		SetSortingOrder so = popup.GetComponent<SetSortingOrder> ();
		if (so != null) {
			// Any existing SetSortingOrder is replaced; the new order is computed before the Add,
			// so the first popup gets 200 and the second 300.
			UnityEngine.GameObject.Destroy (so);
			Debug.LogError ("Delete SetSortingOrder on " + popup.name);
		}
		SetSortingOrder sortingOrderScript = popup.AddComponent<SetSortingOrder> ();
		sortingOrderScript.sortingOrder = 200 + this.Popups.Count * 100;

		this.Popups.Add(popup);
		if (popup != null) {
			var initialScale = popup.transform.localScale;
			var initialLocalPosition = popup.transform.localPosition;

			// Reparenting keeps world position, so the previous local x, y and scale are restored
			// with z set to 0.
			popup.transform.parent = this.transform;
			popup.transform.localPosition = new Vector3 (initialLocalPosition.x, initialLocalPosition.y, 0);
			popup.transform.localScale = initialScale;

			if (setPosition) {
				// Starts at fromPosition's world x and y and tweens to the local origin; otherwise
				// stays at its local x and y.
				popup.transform.position = new Vector3 (fromPosition.x, fromPosition.y, popup.transform.position.z);
				StartCoroutine (popUpFromPosition (popup));
			} else {
				popup.transform.localPosition = new Vector3(popup.transform.localPosition.x, popup.transform.localPosition.y, 0);
			}

		}

		// Clears the loading state for both built-in and asset bundle popups.
		LoadingTimeglass.SetActive (false);
		Loading = false;
	}

	private IEnumerator popUpFromPosition(GameObject popUp){

		Popup popup = popUp.GetComponent<Popup>();
		if (popup != null) {
			// Waits until the popup allows showing, then one more frame before moving to the local
			// origin over 0.34 seconds with an ease-out sine.
			while (!popup.AllowShow) {
				yield return null;
			}
		}

		yield return null;

		if (popUp != null) {
			LeanTween.moveLocal (popUp, new Vector3 (0, 0, 0), 0.34f).setEase (LeanTweenType.easeOutSine);
		}
	}

	/// <summary>
	/// Sets the layer on the object and, depth first, on every descendant.
	/// </summary>
	void SetLayerRecursively (GameObject obj, int newLayer)
	{
		if (obj == null)
			return;
		obj.layer = newLayer;

		foreach (Transform child in obj.transform) {
			if (child == null)
				continue;
			SetLayerRecursively (child.gameObject, newLayer);
		}
	}
}
