/*
 * Shows the end-of-mini-game popup, writing the earned coin amount into its description and coin
 * labels, and resets the background colour each time it becomes active.
 */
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
	/// Resets the background material colour, including its alpha, on Awake and whenever the popup
	/// is enabled again.
	/// </summary>
	void resetGameObjects() {
		transparentBackground.GetComponent<Renderer>().material.color = new Color(255,255,255);
	}

	private string descriptionTemplate;

	public void SetNumberOfCoins(int numberOfCoins) {
		if (descriptionTemplate == null)
			descriptionTemplate = afterGameDescription.text;
		// With an empty numberOfCoinsObjects array the description is left unchanged.
		foreach (var obj in numberOfCoinsObjects)
		{
			// Replaces "{}" in the description as it was first set, so each round shows its own amount.
			var replacedText = descriptionTemplate.Replace("{}", "" + numberOfCoins);
			afterGameDescription.text = replacedText;
			obj.GetComponent<TextMeshPro>().text = "" + numberOfCoins;
		}
	}
}
