/*
 * Closes the intro, whose Hidden method later starts the game.
 */
using UnityEngine;

public class MiniGameStartButton : MonoBehaviour {

	public MiniGameIntroduction Intro;

	public void Clicked(){
		Intro.Close();
	}
}
