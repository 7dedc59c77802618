/*
 * Restart control: Clicked finds GameHandler's RememberController and starts a new round through
 * resumeGame.
 */
using UnityEngine;

public class RememberRestart : MonoBehaviour {

	public RememberRestart () {
	}

	public void Clicked(){
		GameObject gameHandler = GameObject.Find("GameHandler");
		RememberController rememberController = gameHandler.GetComponent<RememberController>();

		rememberController.resumeGame();
	}
}
