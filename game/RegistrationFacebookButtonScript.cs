using UnityEngine;

public class RegistrationFacebookButtonScript : MonoBehaviour {

	public RegistrationScript registration;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Clicked is private, so it is expected to be invoked by name.
	/// </summary>
	private void Clicked(){
		registration.LoginFacebook ();
	}
}
