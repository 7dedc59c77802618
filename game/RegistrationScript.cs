/*
 * Runs the Facebook and quickstart sign-ins: each hides the login buttons, shows the loading
 * object, and ends in startup.CheckRegistration on success or startup.GoToRegistration on failure.
 * The Facebook path logs in first if needed, reads the profile from the Graph API me endpoint, and
 * passes it to createFacebookAccount, which posts it to the server. A server reply is accepted
 * only if it deserializes to a dictionary whose success value is true. Each success logs a
 * CompletedRegistration app event.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Facebook.Unity;

public class RegistrationScript : MonoBehaviour {

	public StartupScript startup;

	public void LoginFacebook(){
		//hide login ui
		startup.ButtonsController.gameObject.SetActive (false);
		startup.LoadingObject.gameObject.SetActive (true);

		// With a live Facebook session the login step is skipped and the profile is requested
		// directly; otherwise the same request runs inside the login callback.
		if(FB.IsLoggedIn){
			//call me first to get the ID	
			FB.API("me?fields=id,first_name,last_name,email,gender", HttpMethod.GET, delegate (IGraphResult apiResult) {
				if ( (String.IsNullOrEmpty(apiResult.Error)) && (!String.IsNullOrEmpty(apiResult.RawResult))) {
					//deserialize profile info
					Dictionary<string, string> profile = FacebookMethods.DeserializeJSONProfile(apiResult.RawResult);
					// Email may be absent from the profile, so it defaults to empty; first_name,
					// last_name, gender and id are read without a check and must be present.
					string email = "";
					if(profile.ContainsKey("email")){
						email = profile["email"];
					}
					createFacebookAccount(email, 
						profile["first_name"], profile["last_name"], 
						profile["gender"], profile["id"]);
					
				} else {
					// A Graph error or an empty body sends the player back to the registration
					// screen.
					startup.GoToRegistration();
				}
			}, null );
		}
		else{
			//login to facebook and call me to get the ID if login succesful
			FacebookMethods.LoginFacebook(delegate(bool success){
				if(success){
					FB.API("me?fields=id,first_name,last_name,email,gender", HttpMethod.GET, delegate (IGraphResult apiResult) {
						if ( (String.IsNullOrEmpty(apiResult.Error)) && (!String.IsNullOrEmpty(apiResult.RawResult))) {
							//deserialize profile info
							Dictionary<string, string> profile = FacebookMethods.DeserializeJSONProfile(apiResult.RawResult);
							string email = "";
							if(profile.ContainsKey("email")){
								email = profile["email"];
							}
							createFacebookAccount(email,
								profile["first_name"], profile["last_name"], 
								profile["gender"], profile["id"]);
							
						} else {
							startup.GoToRegistration();
						}
					}, null );
				}
				else{
					startup.GoToRegistration();
				}
			});
		}
	}

	public void LoginQuickstart(){
		//hide login ui
		startup.ButtonsController.gameObject.SetActive (false);
		startup.LoadingObject.gameObject.SetActive (true);

		// The quickstart post carries an empty parameter set.
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		// A null reply returns to registration.
		WwwManager.DoPost (WwwManager.API_URL + "login_quickstart.php", parameters, delegate(string results) {

			if (results != null) {
				IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize (results);

				// success is cast straight to bool, so the reply must contain it.
				bool success = (bool)jsonDictionary ["success"];

				if (success) {
					FB.LogAppEvent(Facebook.Unity.AppEventName.CompletedRegistration);
					startup.CheckRegistration();
				}
				else{
					startup.GoToRegistration ();
				}

			}
			else{
				startup.GoToRegistration ();
			}
		});
	}

	private void createFacebookAccount( string email, 
		string firstName, string lastName, string gender, string facebookId){

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add ("fb_id", facebookId);
		parameters.Add ("email", email);
		parameters.Add ("first_name", firstName);
		parameters.Add ("last_name", lastName);
		parameters.Add ("gender", gender);
        // Appending string.Empty stores an empty name instead of null when no first name was
        // given.
        Player.Name = firstName + string.Empty;

        WwwManager.DoPost (WwwManager.API_URL + "login_facebook.php", parameters, delegate(string results) {

			if (results != null ){
				IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(results);
			
				bool success = (bool)jsonDictionary["success"];
			
				//check result
				if(success){
					// A missing new flag counts as an existing account; only existing accounts get
					// JUST_LOGGED_IN, as the email login does.
					bool isNewAccount = jsonDictionary.Contains("new") && (bool)jsonDictionary["new"];

					if(!isNewAccount){
						PlayerPrefs.SetInt("JUST_LOGGED_IN", 1);
					}

                    FB.LogAppEvent(Facebook.Unity.AppEventName.CompletedRegistration);
					startup.CheckRegistration();
				}
				else{
				//send back to registration
					startup.GoToRegistration();
				}
			}
			else{
				startup.GoToRegistration();
			}
		});
	}



}
