/*
 * Loads a quest by id from the server and presents it as a popup. Start reads the id and a view
 * flag from ParameterPassing, then either calls requestQuest or destroys the popup; requestQuest
 * posts to get_quest.php and hands the reply to the render coroutine. render picks a path from the
 * reply: locked quests and DROPOFF quests play a conversation through Talker, PICKUP quests play a
 * conversation and then fill the main container, and VIEW quests fill the view container at once.
 * A finished DROPOFF conversation calls completeQuest, which posts to complete_quest.php, shows
 * rewards and destroys the popup.
 */
using Facebook.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class QuestPopupScript : MonoBehaviour {
    
    /// <summary>
    /// Set by render to LOCKED or to the server's type string; render also uses it to choose which
    /// location label to fill.
    /// </summary>
    public string QuestViewType;
    public long QuestId;
    /// <summary>
    /// True when the parameter bundle has a quest_should_view key, whatever its value; requestQuest
    /// then asks for type VIEW instead of PICKUP.
    /// </summary>
    public bool QuestShouldView;

    [Header("Containers")]
    public GameObject QuestViewContainer;
    public GameObject QuestContainer;
    public QuestTalkScript Talker;

    [Header("Enabled")]
    public TextMeshPro QuestTitle;
    public TextMeshPro QuestCharacterName;
    public TextMeshPro QuestDescription;
    public TextMeshPro QuestLocationName;
    public AsyncImageScript QuestCharacterImage;
    public SpriteRenderer QuestCharacterImageShadow;
    public AsyncImageScript QuestObjectImage;
    public AsyncImageScript QuestRewardImage;
    public GameObject QuestCitiesContainer;

    [Header("View")]
    public GameObject QuestViewDescription;
    public GameObject QuestViewCitiesContainer;
    public TextMeshPro QuestViewLocationName;
    public AsyncImageScript QuestViewObjectImage;
    public AsyncImageScript QuestViewRewardImage;

    private void Start() {
        // Written before any check, so the flag is set even when the popup destroys itself for
        // lack of an id.
        PlayerPrefs.SetInt("QUEST_SHOWN", 1);
        var parameters = ParameterPassing.GetParameterBundle();
        if (parameters != null) {
            // If the value does not parse, TryParse sets QuestId to 0, which sends Start to the
            // Destroy branch below.
            long.TryParse(parameters["quest_popup_id"], out QuestId);
            if (parameters.ContainsKey("quest_should_view")) {
                QuestShouldView = true;
            }
            ParameterPassing.ClearParameters();
        }

        // An id of 0 or below, including an unparsable one, removes the popup without any request.
        if (QuestId > 0) {
            requestQuest();
        }
        else {
            Destroy(gameObject);
        }
    }

    private void requestQuest() {
        var postForm = new Dictionary<string, string>();
        // q carries the id as text and t the requested mode; the reply's own type field, not t,
        // decides how render proceeds.
        postForm.Add("q", QuestId + string.Empty);
        postForm.Add("t", QuestShouldView ? "VIEW" : "PICKUP");
        WwwManager.DoPost(WwwManager.API_URL + "get_quest.php", postForm, (results) => {
            StartCoroutine(render(results));
        });
    }

    /// <summary>
    /// Waits one frame, then parses the JSON reply. A null reply ends the coroutine with the popup
    /// left in place; a reply without a success key, or whose code is not 0, destroys the popup.
    /// </summary>
    private IEnumerator render(string results) {
        yield return null;
        if (results != null) {
            var decoded = MiniJSON.Json.Deserialize(results) as IDictionary;
            if (decoded.Contains("success")) {
                int code = -1;
                // A missing code concatenates to an empty string, which fails to parse and stays
                // -1, so it counts as an error; for example "0" gives 0 and continues, while "abc"
                // gives -1 and destroys the popup.
                if (!Int32.TryParse(decoded["code"] + string.Empty, out code)) code = -1;
                if (code == 0) {
                    var questObject = (IDictionary)decoded["data"];
                    // Locked quests ignore the type field and only play
                    // requirement_failed_conversation before destroying the popup; they never set
                    // AllowShow.
                    if ((bool)questObject["locked"]) {
                        QuestViewType = "LOCKED";
                        IList conversation = (IList)questObject["requirement_failed_conversation"];
                        if (conversation != null) {
                            // Each entry becomes a string by concatenation, so a null entry
                            // becomes an empty line of text.
                            string[] strings = new string[conversation.Count];
                            for (int i = 0; i < conversation.Count; i++) {
                                strings[i] = conversation[i] + string.Empty;
                            }
                            Talker.gameObject.SetActive(true);
                            Talker.Talk(questObject["character_image_url"] + string.Empty, strings, () => {
                                Destroy(gameObject);
                            });
                        }
                        else {
                            Debug.LogError("requirement_failed_conversation not set for quest.");
                            Destroy(gameObject);
                        }
                    }
                    else {
                        // A type other than PICKUP, DROPOFF or VIEW matches no branch below, so
                        // nothing is shown, though the location label may still be set.
                        QuestViewType = questObject["type"] + string.Empty;
                        if (QuestViewType.Equals("PICKUP")) {
                            IList conversation = (IList)questObject["pickup_conversation"];
                            string[] strings = new string[conversation.Count];
                            for (int i = 0; i < conversation.Count; i++) {
                                strings[i] = conversation[i] + string.Empty;
                            }
                            Talker.gameObject.SetActive(true);
                            // The quest card is filled and revealed only after the last line of
                            // the pickup conversation, when Talker runs this callback.
                            Talker.Talk(questObject["character_image_url"] + string.Empty, strings, () => {
                                Talker.gameObject.SetActive(false);

                                QuestTitle.GetComponent<TextMeshPro>().text = questObject["title"] + string.Empty;
                                QuestDescription.GetComponent<TextMeshPro>().text = questObject["description"] + string.Empty;
                                QuestCharacterName.GetComponent<TextMeshPro>().text = questObject["character"] + string.Empty;
                                if (questObject["character_image_url"] != null) {
                                    QuestCharacterImage.SetPivot(new Vector2(0.5f, 0f));
                                    // Once the character image loads, its sprite and scale are
                                    // copied onto the shadow renderer so the two match.
                                    QuestCharacterImage.LoadImage(questObject["character_image_url"] + string.Empty, () => {
                                        QuestCharacterImageShadow.transform.localScale = QuestCharacterImage.Image.transform.localScale;
                                        QuestCharacterImageShadow.sprite = QuestCharacterImage.Image.sprite;
                                    });
                                }
                                if (questObject["object_image_url"] != null) {
                                    QuestObjectImage.LoadImage(questObject["object_image_url"] + string.Empty, () => {
                                    });
                                }
                                if (questObject["reward_image_url"] != null) {
                                    QuestRewardImage.LoadImage(questObject["reward_image_url"] + string.Empty, () => {
                                    });
                                }
                                // AllowShow is set only on the PICKUP and VIEW paths, just before
                                // their container is activated.
                                GetComponent<Popup>().AllowShow = true;

                                QuestContainer.SetActive(true);
                            });

                            // Runs right away, not after the conversation: the first child named
                            // City_ plus location_id is activated, so a location_id of 3 turns on
                            // the child City_3 and stops; with no match no city is shown.
                            for (int i = 0; i < QuestCitiesContainer.transform.childCount; i++) {
                                if (QuestCitiesContainer.transform.GetChild(i).name.Equals("City_" + questObject["location_id"])) {
                                    QuestCitiesContainer.transform.GetChild(i).gameObject.SetActive(true);
                                    break;
                                }
                            }
                        }
                        else if (QuestViewType.Equals("DROPOFF")) {
                            IList conversation = (IList)questObject["dropoff_conversation"];
                            string[] strings = new string[conversation.Count];
                            for (int i = 0; i < conversation.Count; i++) {
                                strings[i] = conversation[i] + string.Empty;
                            }
                            Talker.gameObject.SetActive(true);
                            // DROPOFF shows no card; the end of the conversation goes straight to
                            // completeQuest, which handles the server reply.
                            Talker.Talk(questObject["character_image_url"] + string.Empty, strings, () => {
                                completeQuest();
                            });
                        }
                        else if (QuestViewType.Equals("VIEW")) {
                            // The VIEW path reads quest_description, a different key from the
                            // description used by PICKUP, and shows its container with no
                            // conversation.
                            QuestViewDescription.GetComponent<TextMeshPro>().text = questObject["quest_description"] + string.Empty;
                            if (questObject["object_image_url"] != null) {
                                QuestViewObjectImage.LoadImage(questObject["object_image_url"] + string.Empty, () => {
                                });
                            }
                            if (questObject["reward_image_url"] != null) {
                                QuestViewRewardImage.LoadImage(questObject["reward_image_url"] + string.Empty, () => {
                                });
                            }

                            for (int i = 0; i < QuestViewCitiesContainer.transform.childCount; i++) {
                                if (QuestViewCitiesContainer.transform.GetChild(i).name.Equals("City_" + questObject["location_id"])) {
                                    QuestViewCitiesContainer.transform.GetChild(i).gameObject.SetActive(true);
                                    break;
                                }
                            }

                            GetComponent<Popup>().AllowShow = true;
                            QuestViewContainer.SetActive(true);
                        }

                        // A null location_name concatenates to an empty string and leaves both
                        // labels untouched; otherwise the view label or the main label gets it,
                        // depending on QuestViewType.
                        if (!string.IsNullOrEmpty(questObject["location_name"] + string.Empty)) {
                            if (QuestViewType.Equals("VIEW")) {
                                QuestViewLocationName.text = questObject["location_name"] + string.Empty;
                            }
                            else {
                                QuestLocationName.text = questObject["location_name"] + string.Empty;
                            }
                        }
                    }
                }
                else {
                    Destroy(gameObject);
                }
            }
            else {
                Destroy(gameObject);
            }
        }
    }

    private void completeQuest() {
        var postForm = new Dictionary<string, string>();
        postForm.Add("q", QuestId + string.Empty);
        WwwManager.DoPost(WwwManager.API_URL + "complete_quest.php", postForm, (results) => {
            if (results != null) {
                var decoded = MiniJSON.Json.Deserialize(results) as IDictionary;
                if (decoded.Contains("success")) {
                    int code = -1;
                    if (!Int32.TryParse(decoded["code"] + string.Empty, out code)) code = -1;

                    // Reward fields that are absent or not numbers leave their value at 0, which
                    // the checks below treat as nothing received.
                    var receivedItemId = 0;
                    Int32.TryParse(decoded["received_item_id"] + string.Empty, out receivedItemId);
                    var receivedCoins = 0;
                    Int32.TryParse(decoded["received_coins"] + string.Empty, out receivedCoins);
                    var receivedTickets = 0;
                    Int32.TryParse(decoded["received_tickets"] + string.Empty, out receivedTickets);

                    // Each positive reward gets its own ReceivedItemScript.ReceivedItem call, so a
                    // reply with 50 coins and 2 tickets makes two calls; then the quest pin is
                    // refreshed and the popup destroyed. Any other code destroys the popup without
                    // rewards.
                    if (code == 0) {
                        if (receivedItemId > 0) {
                            ReceivedItemScript.ReceivedItem(receivedItemId, ReceivedItemType.ITEM, false, null, -1);
                        }
                        if (receivedCoins > 0) {
                            ReceivedItemScript.ReceivedItem(receivedCoins, ReceivedItemType.COINS, false, null, -1);
                        }
                        if (receivedTickets > 0) {
                            ReceivedItemScript.ReceivedItem(receivedTickets, ReceivedItemType.TICKETS, false, null, -1);
                        }

                        QuestManager.Instance.HidePinPointAndRefresh();
                        Destroy(gameObject);
                    }
                    else {
                        Destroy(gameObject);
                    }
                }
                else {
                    Destroy(gameObject);
                }
            }
        });
    }
}
