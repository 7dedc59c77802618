/*
 * Serializable step of the tutorial chain whose progress is stored in PlayerPrefs under its key
 * plus "_PART", as the index of the next part to show. StartItem shows that part and advances the
 * index, so each call shows the following part. AlreadyShown turns true once the index reaches the
 * part count. AllowShow gates the step on the day count, the energy level and an optional flag
 * pref.
 */
using UnityEngine;

[System.Serializable]

public class TutorialChainItem {

    public string TutorialChainItemKey;
    public string RequiresPlayerPref;
    public bool AllowedInPopup;
    public bool RequiresEnergy;
    public int Energy;
    public int MinDays;
    public TutorialChainItemPart[] Parts;

    System.Action closedCallback;

    public bool AlreadyShown {
        get {
            int part = PlayerPrefs.GetInt(this.TutorialChainItemKey + "_PART", 0);
            return part >= this.Parts.Length;
        }
    }

    public bool AllowShow {
        get {
            // With RequiresEnergy set, energy must not exceed Energy, and when Energy is nonzero
            // it must also be positive: Energy 3 allows 1 to 3, while Energy 0 allows only values
            // at or below 0.
            return CurrencyManager.BackpackerDay >= this.MinDays && (!this.RequiresEnergy || ((this.Energy == 0 || CurrencyManager.Energy > 0) && CurrencyManager.Energy <= this.Energy)) && (string.IsNullOrEmpty(this.RequiresPlayerPref) || PlayerPrefs.GetInt(this.RequiresPlayerPref, 0) == 1);
        }
    }

    public bool StartItem(Vector3 speechBubblePosition, bool flipSpeechBubble, GameObject tutorialObject, System.Action closedCallback) {
        int part = PlayerPrefs.GetInt(this.TutorialChainItemKey + "_PART", 0);
        if (this.Parts != null && this.Parts.Length > part) {
            TutorialChainItemPart tutorialPart = this.Parts[part];
            tutorialPart.Show(speechBubblePosition, flipSpeechBubble, tutorialObject, delegate
            {
                if (closedCallback != null) {
                    closedCallback();
                }
            });
            // The index is advanced as soon as the bubble is created, so progress is kept even if
            // the bubble is never dismissed.
            PlayerPrefs.SetInt(this.TutorialChainItemKey + "_PART", part + 1);
            return true;
        }
        return false;
    }

}
