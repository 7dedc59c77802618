/*
 * Displays one tutorial message as a speech bubble attached to a tutorial object, optionally
 * mirrored and with a highlight over a target object, and records progress flags in PlayerPrefs.
 * Show resolves the text, localized through I2 or used literally, with the player-name token
 * replaced. It then creates the bubble, writes the pre-keys at once and writes the post-keys when
 * the bubble closes. On close the stored callback runs either directly or, when AutoHideHighlight
 * is set, after the highlights have faded.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using System;
using System.Collections.Generic;

[System.Serializable]
public class TutorialChainItemPart {

    public string SpeechBubbleText;
    public bool SpeechBubbleTextIsI2 = true;
    public string PlayerPrefPreKey;
    public string PlayerPrefKey;
    public bool HighlightBlocksOther;
    public bool AutoHideHighlight;
    public GameObject[] HighlightedObjects;
    public IList<TutorialHighlight> Highlights;
    public Vector3 HighlightOffset;

    System.Action closedCallback;

    public void Show(Vector3 speechBubblePosition, bool flipSpeechBubble, GameObject tutorialObject, System.Action _closedCallback) {
        string speechBubbleText = (this.SpeechBubbleTextIsI2 ? ScriptLocalization.Get(this.SpeechBubbleText) : this.SpeechBubbleText);
        // When the player has no name, "Backpacker" is inserted in its place.
        speechBubbleText = speechBubbleText.Replace("[PLAYER_NAME]", string.IsNullOrEmpty(Player.Name) ? "Backpacker" : Player.Name);
        this.closedCallback = _closedCallback;
        // This closure runs from SpeechBubble.slowDestroy, after the bubble's close animation has
        // started.
        SpeechBubble speechBubble = SpeechBubble.Show(speechBubbleText, delegate
        {
            if (this.AutoHideHighlight) {
                hideHighlights();
            } else if (closedCallback != null) {
                closedCallback();
            }

            if (!string.IsNullOrEmpty(PlayerPrefKey)) {
                // Several keys can be given separated by semicolons; "A;B" sets both A and B to 1.
                string[] keys = this.PlayerPrefKey.Split(';');
                foreach (string key in keys) {
                    PlayerPrefs.SetInt(key, 1);
                }
                PlayerPrefs.Save();
            }
        });

        // Pre-keys are written as soon as the bubble appears, before the player has clicked it.
        if (!string.IsNullOrEmpty(this.PlayerPrefPreKey)) {
            string[] keys = this.PlayerPrefPreKey.Split(';');
            foreach (string key in keys) {
                PlayerPrefs.SetInt(key, 1);
            }
            PlayerPrefs.Save();
        }


        speechBubble.transform.parent = tutorialObject.transform;
        speechBubble.transform.localScale = Vector3.one;
        speechBubble.transform.localPosition = speechBubblePosition;

        if (flipSpeechBubble) {

            // Searches all children, inactive ones included, for the first Transform named
            // Container and mirrors it horizontally. Its texts get a second mirror so they still
            // read normally.
            Component[] allComponents = speechBubble.GetComponentsInChildren(typeof(Transform), true);
            foreach (Component comp in allComponents) {
                Transform trans = (Transform)comp;
                if (trans.name.Equals("Container")) {
                    if (trans != null) {
                        trans.localScale = new Vector3(-1, 1, 1);

                        var texts = trans.gameObject.GetComponentsInChildren(typeof(TMPro.TextMeshPro), true);
                        if (texts != null) {
                            foreach (Component titleComp in texts) {
                                titleComp.transform.localScale = new Vector3(-1, 1, 1);
                            }
                        }
                    }
                    break;
                }
            }
        }

        if (this.HighlightedObjects != null) {
            this.Highlights = new List<TutorialHighlight>();
            foreach (GameObject highlightedObject in this.HighlightedObjects) {
                // Because of the break, only the first active object that is not a hidden pin
                // point receives a highlight; inactive objects and those whose PinPointScript is
                // not shown are skipped.
                if (highlightedObject.activeInHierarchy) {
                    var pinPoint = highlightedObject.GetComponentInChildren<PinPointScript>();
                    if (pinPoint != null && pinPoint.IsShown() == false) continue;
                    TutorialHighlight highlight = highlightedObject.AddComponent<TutorialHighlight>();
                    highlight.Offset = this.HighlightOffset;
                    highlight.BlockEverything = this.HighlightBlocksOther;
                    Highlights.Add(highlight);
                    // Also registered in TutorialScript's shared list; TutorialHighlight removes
                    // itself from that list again once it has faded.
                    TutorialScript.Instance.TutorialHighlights.Add(highlight);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// As filled by Show, Highlights holds at most one entry, so the callback runs once: after that
    /// highlight's 0.3 s hide delay, or at once when the list is empty or null.
    /// </summary>
    void hideHighlights() {
        if (this.Highlights != null) {
            foreach (TutorialHighlight highlight in this.Highlights) {
                highlight.HideHighlight(delegate {
                    if (closedCallback != null) {
                        closedCallback();
                    }
                });
                TutorialScript.Instance.TutorialHighlights.Remove(highlight);
            }
            if (this.Highlights.Count == 0 && closedCallback != null) {
                closedCallback();
            }
        } else if (closedCallback != null) {
            closedCallback();
        }
    }
}
