/*
 * Keeps a music volume slider in sync with the audio handler. After a 0.7 s delay the slider
 * animates to the stored volume, and only after that does Update write slider changes back,
 * converting the 0–100 slider value to decibels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class MusicSettings : MonoBehaviour {

    public SliderScript Slider;
	public GameObject MusicOffSymbol;
	
	bool valueSet;
	long currentValue;
	
	// Use this for initialization
	void Start () {
		StartCoroutine(SetSlider());
	}
	
	// Update is called once per frame
	void Update () {
		// valueSet keeps the startup slide from pushing its in-between values back as volume
		// changes.
		if (currentValue != Slider.SliderValue && valueSet) { //set volume
			currentValue = Slider.SliderValue;
			float v = currentValue;
			v = linearToDecibel(v / 100f);
			AudioHandler.Instance.MusicVolume = v;
		}
		
		if (currentValue == 0 && !MusicOffSymbol.activeInHierarchy) {
			MusicOffSymbol.SetActive(true);
		} else if (currentValue > 0 && MusicOffSymbol.activeInHierarchy) {
			MusicOffSymbol.SetActive(false);
		}
	}
	
	public IEnumerator SetSlider(){
		yield return Yielders.Get(0.7f);
		float slideTime = 0.2f;

		float volumeSetting = decibelToLinear(AudioHandler.Instance.MusicVolume);
		
		StartCoroutine(Slider.SetValue(volumeSetting, slideTime));
		
		yield return Yielders.Get(slideTime);
		
		//set Slider value
		valueSet = true;
	}
	
	private float decibelToLinear(float dB) {
		return Mathf.Pow(10.0f, dB / 20.0f);
        //This is the formula dB = 20*log(linear) where log is base 10
	}

	/// <summary>
	/// Example: slider 50 gives 0.5, which is about -6 dB; 0 maps to -80 dB instead of negative
	/// infinity.
	/// </summary>
	private float linearToDecibel(float linear) {
		float dB;

		if (linear != 0)
			dB = 20.0f * Mathf.Log10(linear);
		else
			dB = -80.0f;

		return dB;
	}
}
