/*
 * Binds a slider to the effects volume, which is held in decibels. SetSlider waits, converts the
 * current dB volume to linear and animates the slider to it. Only after that does Update write
 * slider changes back as dB. Update also shows the sound-off symbol while the slider sits at zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundSettings : MonoBehaviour {

    public SliderScript Slider;
    public GameObject SoundOffSymbol;

    private bool valueSet = false;

    private long currentValue = 0;

    // Use this for initialization
    void Start () {
        StartCoroutine(SetSlider());
    }

	// Update is called once per frame
	void Update () {
		// valueSet stops the slider's own intro animation from being written back into the volume.
		if(currentValue != Slider.SliderValue && valueSet)
        {

            currentValue = Slider.SliderValue;
            float temp = (float) currentValue;
            // A slider value of 50 gives 0.5, about -6 dB; a value of 0 maps to -80 dB instead of
            // negative infinity.
            temp = linearToDecibel(temp / 100);
            var audioHandler = AudioHandler.Instance;
            audioHandler.EffectsVolume = temp;

        }
        if(Slider.SliderValue == 0 && !SoundOffSymbol.activeInHierarchy)
        {
            SoundOffSymbol.SetActive(true);
        }
        else if (Slider.SliderValue > 0 && SoundOffSymbol.activeInHierarchy)
        {
            SoundOffSymbol.SetActive(false);
        }
    }

    public IEnumerator SetSlider()
    {
        yield return Yielders.Get(0.7f);
        float slideTime = 0.2f;

        var audioHandler = AudioHandler.Instance;
        float volumeSetting = decibelToLinear(audioHandler.EffectsVolume);
        StartCoroutine(Slider.SetValue(volumeSetting, slideTime));

        // Waiting out the slide time keeps valueSet false until the animation has finished.
        yield return Yielders.Get(slideTime);

        valueSet = true;
    }

    private float decibelToLinear(float dB)
    {
        // This is the inverse of linearToDecibel: 0 dB gives 1.0 and -20 dB gives 0.1.
        return Mathf.Pow(10.0f, dB / 20.0f);
    }

    private float linearToDecibel(float linear)
    {
        float dB;

        if (linear != 0)
            dB = 20.0f * Mathf.Log10(linear);
        else
            dB = -80.0f;

        return dB;
    }

}
