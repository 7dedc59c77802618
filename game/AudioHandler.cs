/*
 * Keeps one persistent audio object that plays and stops the game's sound effects and music and
 * controls mixer volumes. Play and stop requests all run as coroutines: playSound waits a delay,
 * sets a volume and starts the source, while stopSound can fade a source to silence before
 * stopping it and restoring its level. Music and effects volumes live in PlayerPrefs and are
 * pushed to each mixer in the mixers list. refreshMixers rebuilds that list from the scene's audio
 * sources before each volume change or fade. Callers reach the object through Instance, which
 * loads the prefab on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class AudioHandler : MonoBehaviour {
	/// <summary>
	/// Set by the first Awake to run; any later copy destroys its own GameObject.
	/// </summary>
	private static AudioHandler instance = null;

	[Space(10)]
	[Header("Job")]
	public AudioSource correctSource;
	public AudioSource wrongSource;
	public AudioSource allCorrectSource;
	public AudioSource diplomaSource;
	public AudioSource bpTicketUsedSource;

	public AudioSource clock15Source;
	public AudioSource clock5Source;
	public AudioSource grabSource;
	public AudioSource jobSuccessSource;
	public AudioSource jobFailedSource;
	public AudioSource jobToplistUpdatedSource;

	[Space(10)]
	[Header("Common")]
	public AudioSource mainTheme;
	public AudioSource primaryButtonDown;
	public AudioSource primaryButtonUp;
	public AudioSource secondaryButtonDown;
	public AudioSource svooshPlayer;
	public AudioSource counting;
	public AudioSource purchaseComplete;

	public AudioClip[] svooshClips;
	
	[Space(10)]
	[Header("AudioMixer")]
	public AudioMixer audioMixer;

	/// <summary>
	/// Spawns the Resources prefab lazily when no copy exists. The spawned copy's Awake fills
	/// instance during Instantiate, so the return is non-null only if that prefab carries this
	/// component.
	/// </summary>
	public static AudioHandler Instance {
		get {
			if (instance == null) {
				Instantiate(Resources.Load("Sounds/AudioHandler", typeof(GameObject)) );
			}
			return instance;
		}
	}

	void Awake() {
		if(instance == null) {
			instance = this;      
		} else if (instance != this) {
			Destroy(this.gameObject);
		}

		DontDestroyOnLoad(this.gameObject);
	}

	public void Init() {}

	void Start () {
		// Self-assignment runs each setter, so the stored (clamped) values reach the mixers at
		// startup and are saved again.
		MusicVolume = MusicVolume;
		EffectsVolume = EffectsVolume;

		mixers.Add(this.audioMixer);
	}

	/// <summary>
	/// Mixers that receive volume changes; refreshMixers always puts audioMixer at index 0, which
	/// FadeOutVolume reads.
	/// </summary>
	private IList<AudioMixer> mixers = new List<AudioMixer>();

	void refreshMixers() {
		mixers.Clear();
		mixers.Add(this.audioMixer);

		// Scans every AudioSource in the loaded scenes and adds each routed mixer not yet listed.
		// Each new mixer first gets the current music and effects levels, so mixers in newly
		// loaded scenes match the saved settings.
		AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();
		foreach (AudioSource source in allAudioSources) {
			if(source.outputAudioMixerGroup != null && !mixers.Contains(source.outputAudioMixerGroup.audioMixer)) {
				source.outputAudioMixerGroup.audioMixer.SetFloat("MusicVolume", MusicVolume);
				source.outputAudioMixerGroup.audioMixer.SetFloat("EffectsVolume", EffectsVolume);
				mixers.Add(source.outputAudioMixerGroup.audioMixer);
			}
		}
	}

	public void FadeInVolume(float time = 1.5f) {
		refreshMixers();

		// Tweens MasterVolume from -50 up to 0 on every collected mixer. The listener is set back
		// to full on each update because FadeOutVolume leaves it at 0.
		LeanTween.value(gameObject, -50f, 0f, time).setEase(LeanTweenType.easeOutSine)
			.setOnUpdate((float val) => {
				AudioListener.volume = 1f;
				foreach (AudioMixer mixer in mixers) {
					mixer.SetFloat("MasterVolume", val);
				}
			});
	}

	public void FadeOutVolume(float time = 2f) {
		refreshMixers();

		float val = 0f;
		// Starts the fade from audioMixer's current MasterVolume, so a fade-out that interrupts a
		// fade-in continues without a jump.
		mixers[0].GetFloat("MasterVolume", out val);

		LeanTween.value(gameObject, val, -50f, time).setEase(LeanTweenType.easeInSine)
		.setOnUpdate((float val2) => {
			foreach (AudioMixer mixer in mixers) {
				mixer.SetFloat("MasterVolume", val2);
			}
		})
		.setOnComplete(()=>{
			// Once the mixers reach -50, the listener is muted outright.
			AudioListener.volume = 0f;
		});
	}
	public void PlayCountingSound(float volume = 1.0f, float delay = 0.0f) {
		// Skips the call while the counting sound is already playing, so repeated calls during a
		// count don't restart it.
		if(!counting.isPlaying) {
			StartCoroutine(playSound(counting, null, volume, delay, Vector3.zero));
		}
	}

	public void StopCountingSound(float delay = 0.0f, float time = 0f) {
		StartCoroutine(stopSound(counting, delay, time));
	}

	public void PlayToplistSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(jobToplistUpdatedSource, null, volume, delay, Vector3.zero));
	}

	public void PlaySvooshSound(float volume = 1.0f, float delay = 0.0f) {
		// Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
		// come up. svooshClips needs at least one clip.
		svooshPlayer.clip = svooshClips[Random.Range(0, svooshClips.Length)];
		StartCoroutine(
			playSound(svooshPlayer, null, volume, delay, Vector3.zero));
	}

	public void PlayMainThemeSound(float volume = 0.6f, float delay = 0.0f) {
		StartCoroutine(
			playSound(mainTheme, null, volume, delay, Vector3.zero));
	}

	public void PlayJobSuccessSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(jobSuccessSource, null, volume, delay, Vector3.zero));
	}

	public void PlayJobFailedSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(jobFailedSource, null, volume, delay, Vector3.zero));
	}

	public void PlayCorrectSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(correctSource, null, volume, delay, Vector3.zero));
	}

	public void PlayWrongSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(wrongSource, null, volume, delay, Vector3.zero));
	}

	public void PlayAllCorrectSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(allCorrectSource, null, volume, delay, Vector3.zero));
	}

	public void PlayDiplomaSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(diplomaSource, null, volume, delay, Vector3.zero));
	}

	public void PlayGrabSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(grabSource, null, volume, delay, Vector3.zero));
	}

	public void PlayBPTicketSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(bpTicketUsedSource, null, volume, delay, Vector3.zero));
	}

	public void PlayClock15Sound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(clock15Source, null, volume, delay, Vector3.zero));
	}

	public void StopMainThemeSound(float delay = 0.0f) {
		StartCoroutine(stopSound(mainTheme, delay));
	}

	public void StopClock15Sound(float delay = 0.0f) {
		StartCoroutine(stopSound(clock15Source, delay));
	}

	public void StopSound(AudioSource audioSource, float delay = 0.0f, float time = 1f) {
		StartCoroutine(stopSound(audioSource, delay, time));
	}
	
	public void PlayClock5Sound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(clock5Source, null, volume, delay, Vector3.zero));
	}

	public static AudioClip GetRandomClip(AudioClip[] clips) {
		return clips[Random.Range(0, clips.Length)];
	}

	public void StopClock5Sound(float delay = 0.0f) {
		StartCoroutine(stopSound(clock5Source, delay));
	}

	public void PlayPrimaryButtonDown(float volume = 0.4f) {
		StartCoroutine(
			playSound(primaryButtonDown, null, volume, 0.0f, Vector3.zero));
	}

	public void PlayPrimaryButtonUp(float volume = 0.4f) {
		// If the down sound is still playing, the up sound waits for it to end so the two play in
		// order.
		if(primaryButtonDown.isPlaying) {
			StartCoroutine(
				playAfterSound(primaryButtonDown, primaryButtonUp, null, volume, 0.0f, Vector3.zero)
			);
		} else {
			StartCoroutine(
				playSound(primaryButtonUp, null, volume, 0.0f, Vector3.zero));
		}
	}

	public void PlaySecondaryButton(float volume = 1.0f) {
		StartCoroutine(
			playSound(secondaryButtonDown, null, volume, 0.0f, Vector3.zero));
	}

	public void PlayPurchaseCompleteSound(float volume = 1.0f, float delay = 0.0f) {
		StartCoroutine(
			playSound(purchaseComplete, null, volume, delay, Vector3.zero));
	}

	public float MusicVolume {
		get {
			// A stored value above 0 is written back as 0, so the getter never returns a positive
			// level; an unset key gives 0.
			if(PlayerPrefs.GetFloat("MusicVolume", 0f) > 0) {
				PlayerPrefs.SetFloat("MusicVolume", 0f);
			}

			return PlayerPrefs.GetFloat("MusicVolume", 0f);
		}

		set {
			// Stores the value, rebuilds the mixer list and sets the exposed parameter on each
			// mixer, then flushes PlayerPrefs to disk.
			PlayerPrefs.SetFloat("MusicVolume", value);

			refreshMixers();
			foreach (AudioMixer mixer in mixers) {
				mixer.SetFloat("MusicVolume", value);
			}

			PlayerPrefs.Save();
		}
	}

	public float EffectsVolume {
		get {
			// Same clamp as MusicVolume: a positive stored value is reset to 0.
			if(PlayerPrefs.GetFloat("EffectsVolume", 0f) > 0) {
				PlayerPrefs.SetFloat("EffectsVolume", 0f);
			}

			return PlayerPrefs.GetFloat("EffectsVolume", 0f);
		}

		set {
			PlayerPrefs.SetFloat("EffectsVolume", value);

			refreshMixers();
			foreach (AudioMixer mixer in mixers) {
				mixer.SetFloat("EffectsVolume", value);
			}

			PlayerPrefs.Save();
		}
	}

	IEnumerator playAfterSound(AudioSource afterSource, AudioSource source, AudioClip clip, float volume, float delay, Vector3 position) {
		// Polls once per Yielders.Get(0f) step until afterSource stops, then hands off to
		// playSound with the given delay.
		while(afterSource.isPlaying) {
			yield return Yielders.Get(0f);
		}

		StartCoroutine(playSound(source, clip, volume, delay, position));
	}

	IEnumerator playSound(AudioSource source, AudioClip clip, float volume, float delay, Vector3 position) {
		yield return Yielders.Get(delay);

		float savedVolume = source.volume;
		// The new volume stays on the source after playback; only stopSound restores a saved
		// level.
		source.volume = volume;

		if(clip != null) {
			source.clip = clip;
		}

		// A non-zero position plays a one-shot of the source's clip at that point. Every call here
		// passes Vector3.zero, so the source itself plays.
		if(position != Vector3.zero) {
			AudioSource.PlayClipAtPoint(source.clip, position, volume);
		} else {
			source.Play();
		}
	}

	IEnumerator stopSound(AudioSource source, float delay, float time = 1f) {
		// A null source ends the coroutine before any waiting.
		if(source == null) {
			yield break;
		}

		yield return Yielders.Get(delay);

		float savedVolume = source.volume;

		// With time above 0, the volume is tweened down and the coroutine waits the same time. For
		// example, volume 0.8 and time 1 fades from 0.8 to 0 over one second, stops the source and
		// sets 0.8 back. With time 0 the source stops at once after the delay.
		if(time > 0f) {
			var stopTime = time;
			LeanTween.value(this.gameObject, savedVolume, 0f, stopTime).setOnUpdate((float val) => {
				if(source != null) {
					source.volume = val;
				}
			});
			
			yield return Yielders.Get(stopTime);
		}

		// Checked again because the source may have been destroyed during the delay or the fade.
		if(source == null) {
			yield break;
		}

		source.Stop();
		// Restores the pre-fade level so the next play is not silent.
		source.volume = savedVolume;
	}
}
