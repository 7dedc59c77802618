/*
 * Crossfades three audio sources between a day mix and a night mix. Update watches the weather's
 * shown day time and, on each change, starts one transition: TuneUpDay raises the music and street
 * noise and fades the owl out, while TuneDownNight fades the music out, lowers the noise and
 * brings the owl in. TuneDown, Silence and TuneUp are public calls that duck or restore the music
 * and noise, and TuneDown and TuneUp do nothing at night. Each fade is a LeanTween value tween on
 * this game object that writes the volume on every update.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CityMusic : MonoBehaviour {
	public static CityMusic Instance;

	public AudioClip[] Clips;

	public AudioSource Source;

	public AudioSource NoiceSource;

	public AudioSource OwlSource;

	/// <summary>
	/// Handle of the day fade-in of the music, kept so TuneDown can cancel it; without the cancel,
	/// the running tween would keep pushing the volume back toward 1.
	/// </summary>
	private LTDescr tuneUpVol;

	/// <summary>
	/// Starts as NONE, so the first Update that sees Day or Night in the weather starts a
	/// transition.
	/// </summary>
	public DayTime MusicDayTime = DayTime.NONE;

	private void Awake() {
		Instance = this;
		// Random.Range with int bounds excludes the upper bound, so any index from 0 to
		// Clips.Length - 1 can be picked, one clip per scene load.
		Source.clip = Clips[Random.Range(0, Clips.Length)];
		Source.enabled = true;
	}

	private void Update() {
		// The MusicDayTime check makes each transition fire once per change of day time rather
		// than every frame.
		if (MusicDayTime != DayTime.Day && WeatherScript.Instance != null && WeatherScript.Instance.shownDayTime == DayTime.Day) {
			MusicDayTime = DayTime.Day;
			TuneUpDay();
		}
		else if (MusicDayTime != DayTime.Night && WeatherScript.Instance != null && WeatherScript.Instance.shownDayTime == DayTime.Night) {
			MusicDayTime = DayTime.Night;
			TuneDownNight();
		}
	}

	public void TuneUpDay() {
		Source.Play();

		// The tween is stored so that a later TuneDown can cancel this 3 second fade-in.
		tuneUpVol = LeanTween.value(gameObject, Source.volume, 1f, 3f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
			Source.volume = val;
		});

		LeanTween.value(gameObject, NoiceSource.volume, 0.4f, 2f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
			NoiceSource.volume = val;
		});

		LeanTween.value(gameObject, OwlSource.volume, 0f, 2f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
			OwlSource.volume = val;
		}).setOnComplete(() => {
			// The owl is stopped only once its fade to zero completes, so there is no sudden cut.
			OwlSource.Stop();
		});
	}

	public void TuneDownNight() {
		LeanTween.value(gameObject, Source.volume, 0f, 3f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
			Source.volume = val;
		}).setOnComplete(() => {
			Source.Stop();
		});

		LeanTween.value(gameObject, NoiceSource.volume, 0.1f, 2f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
			NoiceSource.volume = val;
		});

		// The owl must be playing before its volume tween starts, or the fade-in would be silent.
		OwlSource.Play();
		LeanTween.value(gameObject, OwlSource.volume, 0.1f, 2f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
			OwlSource.volume = val;
		});
	}

	public void TuneDown() {
		// At night the music is already fading out, so a duck here would only fight that fade.
		if (MusicDayTime != DayTime.Night) {
			if (tuneUpVol != null)
				LeanTween.cancel(tuneUpVol.uniqueId);

			LeanTween.value(gameObject, Source.volume, 0.3f, 1f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
				Source.volume = val;
			});

			LeanTween.value(gameObject, NoiceSource.volume, 0.1f, 2f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
				NoiceSource.volume = val;
			});
		}
	}

	public void Silence() {
		LeanTween.value(gameObject, Source.volume, 0f, 1f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
			Source.volume = val;
		});
	}

	public void TuneUp() {
		if (MusicDayTime != DayTime.Night) {
			LeanTween.value(gameObject, Source.volume, 1f, 1f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
				Source.volume = val;
			});

			LeanTween.value(gameObject, NoiceSource.volume, 0.4f, 2f).setEase(LeanTweenType.easeOutSine).setOnUpdate((float val) => {
				NoiceSource.volume = val;
			});
		}
	}
}
