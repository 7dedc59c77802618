/*
 * Drives a city's tutorial chain: it shows the first unfinished step whose conditions hold and,
 * when that bubble closes, scans again for the next step. Show (called from Start unless
 * WaitWithShowing is set) and Refresh wait for CurrencyManager and JobsManager to initialise.
 * loadTutorial then walks TutorialChain in order and stops at the first blocked step, so later
 * steps never jump ahead. The loading flag keeps a single scan active until the chain pauses.
 * ShowTexts runs a separate chain of literal texts, and Reset clears the stored flags and
 * progress.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

#pragma warning disable 0649

public class TutorialScript : MonoBehaviour
{
    public CityEnum City;
	public Vector3 SpeechBubblePosition;
	public bool FlipSpeechBubble;
	public TutorialCharacterScript Character;
	public TutorialChainItem[] TutorialChain;
    /// <summary>
    /// Holds whichever instance last ran Awake, ShowTexts, Refresh or loadTutorial; highlights
    /// register in its TutorialHighlights list.
    /// </summary>
    static TutorialScript instance = null;

    public static TutorialScript Instance => instance;

	void Awake() {
        instance = this;
	}

    public Action ClosedCallback;

    public IList<TutorialHighlight> TutorialHighlights;

    bool loading;
    bool characterWasShown;

    public bool WaitWithShowing;

	// Use this for initialization
	void Start () {
        if (!this.WaitWithShowing) {
            this.Show();
            this.WaitWithShowing = false;
        }
    }

    public void Show(float delay = .5f) {

        // In Rome the intro tutorial is suppressed while BLOCK_INTRO_TUTORIAL is 1.
        if (this.City == CityEnum.Rome)
        {
			if (PlayerPrefs.GetInt("BLOCK_INTRO_TUTORIAL", 0) == 1)
            {
				return;
            }
        }

        // A new list is created on each Show, so highlights registered earlier are no longer
        // tracked here.
        this.TutorialHighlights = new List<TutorialHighlight>();

        StartCoroutine(delayedLoadTutorial(delay));
    }

    public static bool DidReset;

    /// <summary>
    /// Sets the listed flags to 0 and deletes every chain item's part counter, so each step starts
    /// again from its first part.
    /// </summary>
    public void Reset() {
		PlayerPrefs.SetInt("BLOCK_INTRO_TUTORIAL", 0);
		PlayerPrefs.SetInt("MENU_STORE", 0);
        PlayerPrefs.SetInt("MENU_PASSPORT", 0);
		PlayerPrefs.SetInt("MENU_COINS", 0);
		PlayerPrefs.SetInt("MENU_ENERGY", 0);
        PlayerPrefs.SetInt("MENU_XP", 0);
        PlayerPrefs.SetInt("MENU_TICKETS", 0);
        PlayerPrefs.SetInt("MENU_WEATHER", 0);
        PlayerPrefs.SetInt("MENU_BACKPACK", 0);
        PlayerPrefs.SetInt("MENU_LETTER", 0);
        PlayerPrefs.SetInt("MENU_STARS", 0);
        PlayerPrefs.SetInt("MENU_SETTINGS", 0);
        PlayerPrefs.SetInt("SEEN_GUITAR", 0);
        PlayerPrefs.SetInt("GUITAR_UNLOCKED", 0);
        PlayerPrefs.SetInt("VISITED_TRAVEL_CENTER", 0);
        PlayerPrefs.SetInt("QUEST_SHOWN", 0);
		PlayerPrefs.SetInt("HAS_PLAYED_JOB", 0);
        PlayerPrefs.SetInt("CLAIMED_ACHIEVEMENTS", 0);
        PlayerPrefs.SetInt("PASSPORT_SWIPED", 0);
        PlayerPrefs.SetInt("BACKPACK_OPENED", 0);
        PlayerPrefs.SetInt("TRY_ACCEPT_PUSH", 0);
        PlayerPrefs.SetInt("ANSWERED_SINGLE_QUESTION", 0);
        PlayerPrefs.SetInt("SINGLEQUESTION_UNLOCKED", 0);
        PlayerPrefs.SetInt("JOB_QUIZ_UNLOCKED", 0);
        PlayerPrefs.SetInt("JOB_GAME_UNLOCKED", 0);
        PlayerPrefs.SetInt("TRAVEL_CENTER_UNLOCKED", 0);
        PlayerPrefs.SetInt("TOURIST_CENTER_UNLOCKED", 0);
        PlayerPrefs.SetInt("NEWSPAPER_UNLOCKED", 0);
        PlayerPrefs.SetInt("HOTEL_UNLOCKED", 0);
        PlayerPrefs.SetInt("SLEEP_ON_STREET_UNLOCKED", 0);
        PlayerPrefs.SetInt("SIGHT_UNLOCKED", 0);
        PlayerPrefs.SetInt("QUEST_UNLOCKED", 0);
        PlayerPrefs.SetInt("JOB_NEWS_POPUP_SHOWN", 0);
        PlayerPrefs.SetInt("JOB_NEWS_POPUP_SHOWN", 0);
        foreach (var t in this.TutorialChain) {
            PlayerPrefs.DeleteKey(t.TutorialChainItemKey + "_PART");
        }
    }

    IEnumerator delayedLoadTutorial(float delay = .5f) {
        // Both managers are polled every 0.1 s; AllowShow reads CurrencyManager values, so the
        // scan starts only after CurrencyManager reports itself initiated.
        while (CurrencyManager.Initiated == false) {
            yield return Yielders.Get(.1f);
        }
        while (JobsManager.Instance.Initiated == false) {
            yield return Yielders.Get(.1f);
        }
        StartCoroutine(loadTutorial(delay));
    }

	/// <summary>
	/// Shows one bubble per text: each close calls ShowTexts again, which starts the next part
	/// until AlreadyShown is true, then hides the character and invokes callback. Three texts give
	/// three bubbles followed by a single callback. Progress is stored under keyName, so a text set
	/// that was already seen goes straight to the callback.
	/// </summary>
	public void ShowTexts(string keyName, IList texts, Action callback) {
        instance = this;

        TutorialChainItem tci = new TutorialChainItem();
        tci.TutorialChainItemKey = keyName;
        tci.Parts = new TutorialChainItemPart[texts.Count];
        for (int i = 0; i < texts.Count; i++) {
            // Concatenating with an empty string turns each entry into text, with null becoming
            // empty.
            tci.Parts[i] = new TutorialChainItemPart {
                SpeechBubbleText = texts[i] + "",
                SpeechBubbleTextIsI2 = false
            };
        }

		if (tci.AlreadyShown == false) {
            var show = tci.StartItem(SpeechBubblePosition, false, gameObject, delegate {
                ShowTexts(keyName, texts, callback);
            });
            
            if (show) {
                instance = this;
                Character.ShowCharacter();
            } else {
                Character.HideCharacter();
                callback();
            }
        } else {
            Character.HideCharacter();
            callback();
        }
    }

    public void Refresh() {
        instance = this;
        if (gameObject.activeInHierarchy) {
            StartCoroutine(delayedLoadTutorial());
        }
    }

    IEnumerator loadTutorial(float delay) {
        instance = this;

        // A scan already running, or a shown step still waiting for its bubble to close, makes
        // this call return at once.
        if (this.loading) {
            yield break;
        }

        if (this.City == CityEnum.Rome) {
			if (PlayerPrefs.GetInt("BLOCK_INTRO_TUTORIAL", 0) == 1) {
                yield break;
            }
        }

        this.loading = true;

        bool anyTipShown = false;

        // Finished steps are skipped; the first step that fails AllowShow, or is blocked by an
        // open popup, ends the scan without trying later steps.
        foreach (TutorialChainItem tci in TutorialChain) {
            
            if (tci.AlreadyShown) {
                continue;
            }

            if (tci.AllowShow == false) {

                Debug.Log("Not allowed to show " + tci.TutorialChainItemKey);
                break;
            }

            if (!tci.AllowedInPopup && PopupsManager.Instance != null && PopupsManager.Instance.Popups.Count > 0) {
                Debug.Log("Not allowed to show " + tci.TutorialChainItemKey + " while popup is showing.");
                break;
            }
            
            // The y offset is divided by the object's world y scale; y 4 at scale 2 becomes 2.
            var speechBubblePosition = new Vector3(this.SpeechBubblePosition.x, this.SpeechBubblePosition.y / this.transform.lossyScale.y, this.SpeechBubblePosition.z);

            // On close, loading is cleared and the scan restarts with no delay, moving on to the
            // next part or step.
            var show = tci.StartItem(speechBubblePosition, this.FlipSpeechBubble, gameObject, delegate {
                loading = false;
                StartCoroutine(loadTutorial(0));
            });
            Debug.Log("asdfNot allowed to show " + tci.TutorialChainItemKey);

            if (show) {
                // The bubble already exists here, but by default it waits for
                // TutorialCharacterScript.Shown, so the delay before ShowCharacter also postpones
                // its text.
                if (delay > 0) {
                    yield return Yielders.Get(delay);
                }
                instance = this;
                anyTipShown = true;
                characterWasShown = true;
                Character.ShowCharacter();
                break;
            }
        }
        // When nothing was shown, the character hides, and if a step had been shown earlier, an
        // activity is logged once through BackpackerManager. loading is cleared only on this path;
        // after a shown step it stays set until the close callback.
        if (!anyTipShown) {
            Character.HideCharacter();

            if (this.characterWasShown) {
                if (BackpackerManager.Instance != null) {
                    BackpackerManager.Instance.LogActivity();
                }
                characterWasShown = false;
            }

            this.loading = false;
        }
    }
}
