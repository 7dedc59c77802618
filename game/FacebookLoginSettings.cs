/*
 * Shows one of two objects for the connected or disconnected social login state, seeded at start
 * from the stored "FBConnected" flag. A click either starts a connect, whose callback picks the
 * object to show, or logs out, wipes all stored preferences and loads the splash scene.
 */
using UnityEngine;
using Facebook.Unity;

public class FacebookLoginSettings : MonoBehaviour {
	
	public GameObject LoggedInObject;
	public GameObject LoggedOutObject;

	private bool notificationsOn;

	// Use this for initialization
	void Start () {
		if(PlayerPrefs.GetInt("FBConnected") == 1){
			LoggedInObject.SetActive(true);
			LoggedOutObject.SetActive(false);
		}else{
			LoggedInObject.SetActive(false);
			LoggedOutObject.SetActive(true);
		}
	}
	
	public void Clicked(){
		//toggle
		if (!LoggedInObject.activeInHierarchy) {
			Backpacker.ConnectToFacebook(delegate (bool success) {
				if(success){
					LoggedInObject.SetActive(true);
					LoggedOutObject.SetActive(false);
				}else{
					LoggedInObject.SetActive(false);
					LoggedOutObject.SetActive(true);
				}
			}, FbConnectType.Unknown);
		} else {
			FB.LogOut ();
			LoggedInObject.SetActive(false);
			LoggedOutObject.SetActive(true);
			PlayerPrefs.SetInt("FBConnected", 0);
			PlayerPrefs.DeleteAll();
			SceneLoadingScript.Load("SplashScene");
		}
	}
}
