using UnityEngine;

public class RememberRestart : MonoBehaviour {

	public RememberRestart () {
	}

	/// <summary>
	/// Starts the next memory round on the controller found under GameHandler.
	/// </summary>
	public void Clicked(){
		GameObject lGameObject = GameObject.Find("GameHandler");
		RememberController lRememberController = lGameObject.GetComponent<RememberController>();

		lRememberController.resumeGame();
	}
}
