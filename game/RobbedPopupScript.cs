/*
 * Shows the outcome of a night on the street: what was robbed, or that the item was kept. Start
 * reads the robbery details from the shared parameter bundle and reveals the character two seconds
 * later. Once ShowPopup is called, it waits for RobbedMusic to finish, refreshes currency, and
 * then renders the text, image and sound for the outcome type.
 */
using UnityEngine;
using System.Collections;
using I2.Loc;
using TMPro;
using System.Collections.Generic;
using MiniJSON;
using Prime31;
using UnityEngine.UI;

public class RobbedPopupScript : MonoBehaviour {

    public GameObject Content;
		
	public GameObject Character;

    public TextMeshPro Text;

	public Sprite CoinSprite;

    public string RobbedType;
    public int RobbedAmount;

    public AsyncImageScript RobbedItemImage;
    public string RobbedItemName;
    public string RobbedItemImageUrl;

    public AudioSource Laugh;
    public AudioSource Puew;
    public AudioSource RobbedMusic;
    // Use this for initialization
    void Start () {
        var parameters = ParameterPassing.GetParameterBundle ();
        if (parameters != null) {
            if (parameters.ContainsKey ("robbed_type")) {
                RobbedType = parameters ["robbed_type"];
            }
            if (parameters.ContainsKey ("robbed_amount")) {
                // int.Parse throws if robbed_amount is present but not a number.
                RobbedAmount = int.Parse (parameters ["robbed_amount"]);
            }
            if (parameters.ContainsKey ("robbed_item_name")) {
                RobbedItemName = parameters ["robbed_item_name"];
            }
            if (parameters.ContainsKey ("robbed_item_image_url")) {
                RobbedItemImageUrl = parameters ["robbed_item_image_url"];
            }
        }

        StartCoroutine (slowStart ());
    }

    private IEnumerator slowStart () {
        yield return Yielders.Get (2f);
		Character.SetActive (true);
    }

    public void ShowPopup () {
        StartCoroutine (waitForMusic ());
    }

    private IEnumerator waitForMusic () {
        // Polls once per frame, so the content appears only after the music has stopped playing.
        while (RobbedMusic.isPlaying) {
            yield return null;
        }

        if (CurrencyManager.Instance != null) {
            CurrencyManager.Instance.Refresh (true);
        }
        render ();
    }

    private void render () {
        Content.SetActive (true);

        // RobbedType must be set before render runs, since Equals is called on it directly.
        if (RobbedType.Equals ("COINS")) {
            RobbedItemImage.Image.sprite = CoinSprite;
            // The coin sprite gets a fixed vertical offset and unit scale, unlike downloaded item
            // images.
            RobbedItemImage.Image.transform.localPosition = new Vector3 (RobbedItemImage.Image.transform.localPosition.x, -0.35f, RobbedItemImage.Image.transform.localPosition.z);
            RobbedItemImage.Image.transform.localScale = Vector3.one;
            // The inner coins text has its [0] replaced by the amount, and that phrase then fills
            // the outer [0]. For 30 coins, the robbed text contains the localized "30 coins"
            // phrase.
            Text.text = ScriptLocalization.Get ("Robbed/ROBBED_TEXT_ROBBED_COINS").Replace ("[0]", ScriptLocalization.Get ("Common texts/COMMON_COINS").Replace ("[0]", "" + RobbedAmount));
            Laugh.Play ();
        } else if (RobbedType.Equals ("ITEM")) {
            RobbedItemImage.LoadImage (RobbedItemImageUrl);
            Text.text = ScriptLocalization.Get ("Robbed/ROBBED_TEXT_ROBBED_ITEM").Replace ("[0]", RobbedItemName);
            Laugh.Play ();
        } else {
            // Any type other than COINS or ITEM, such as SAVED, is shown as the item having been
            // kept, with a different sound.
            RobbedItemImage.LoadImage (RobbedItemImageUrl);
            Text.text = ScriptLocalization.Get ("Robbed/ROBBED_TEXT_SAVED").Replace ("[0]", RobbedItemName);
            Puew.Play ();
        }
        AudioHandler.Instance.StopSound (RobbedMusic, 0, 4);
    }
}
