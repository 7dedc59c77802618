using System;
using UnityEngine;
using TMPro;

public class AfterMiniGamePopUp : MonoBehaviour {
	public TextMeshPro afterGameDescription;
	public GameObject tryAgainMovieButton;
	public GameObject tryAgainTicketButton;
	public GameObject transparentBackground;
	public TextMeshPro[] numberOfCoinsObjects;

	void Awake () {
		resetGameObjects();
	}

	void OnEnable () {
		resetGameObjects();
	}

	/// <summary>
	/// Runs on Awake and on every enable, so a reused popup starts with its background colour
	/// restored.
	/// </summary>
	void resetGameObjects() {
		transparentBackground.GetComponent<Renderer>().material.color = new Color(255,255,255);
	}

	public void SetNumberOfCoins(int numberOfCoins) {
		foreach (var obj in numberOfCoinsObjects)
		{
			// The first pass replaces "{}" in the description; later passes find none and leave it
			// unchanged.
			var replacedText = afterGameDescription.text.Replace("{}", "" + numberOfCoins);
			afterGameDescription.text = replacedText;
			obj.GetComponent<TextMeshPro>().text = "" + numberOfCoins;
		}
	}
}
