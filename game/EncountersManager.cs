/*
 * Holds the encounter state for one city. Init creates a new GameObject, placing it under
 * "SceneContainer" when that object exists, stores the component in the static Instance and
 * requests an encounter. RefreshEncounters posts the city id to get_encounters.php only while no
 * NextEncounter is pending. On a reply whose "success" is true and whose "code" is 0, it parses
 * "data" into the static NextEncounter. ShowEncounter opens the popup when an encounter exists,
 * and Success reports a successful answer. Each Init call replaces Instance.
 */
using MiniJSON;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EncountersManager : MonoBehaviour
{
    /// <summary>
    /// Each instance has its own cityId, but Success sends Player.currentCityId rather than this
    /// field.
    /// </summary>
    private long cityId;

    public static EncountersManager Instance;
    public static Encounter NextEncounter;

    public static EncountersManager Init(long cityId)
    {
        GameObject go = new GameObject();
        go.name = "EncountersManager (cityId: " + cityId + ")";
        GameObject sceneContainer = GameObject.Find("SceneContainer");
        if (sceneContainer != null)
        {
            go.transform.parent = sceneContainer.transform;
        }
        EncountersManager em = go.AddComponent<EncountersManager>();
        em.setCityId(cityId);
        Instance = em;
        Instance.RefreshEncounters();
        return em;
    }

    private void setCityId(long cityId)
    {
        this.cityId = cityId;
    }

    public void RefreshEncounters() {
        // Skipped while an encounter is pending; EncounterPopupScript clears NextEncounter when
        // the dialogue ends.
        if (NextEncounter == null)
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();
            postData.Add("c", "" + cityId);

            WwwManager.DoPost(WwwManager.API_URL + "get_encounters.php", postData, delegate (string results) { 
                if (results != null)
                {
                    IDictionary r = (IDictionary)MiniJSON.Json.Deserialize(results);

                    if (r != null)
                    {
                        // The cast assumes the JSON "success" value is a boolean.
                        bool success = r.Contains("success") && (bool)r["success"];
                        if (success)
                        {
                            int code = -1;
                            // "code" is parsed from its text form, so both 0 and "0" pass.
                            if (int.TryParse(r["code"] + "", out code) && code == 0)
                            {
                                IDictionary encounter = (IDictionary)r["data"];
                                ParseEncounter(encounter);
                            }
                        }
                    }
                }
            });
        }
    }

    /// <summary>
    /// Conversations are parsed in a first pass and answers in a second, so each answer can find
    /// its conversations by id. Conversation order follows the JSON list, not SortOrder.
    /// </summary>
    public void ParseEncounter(IDictionary encounterDict)
    {
        Encounter e = new Encounter();
        long.TryParse(encounterDict["id"] + "", out e.Id);
        e.Name = encounterDict["name"] + "";
        e.CharacterImageUrl = encounterDict["character_image_url"] + "";

        IList conversation = (IList)encounterDict["conversations"];

        for (var tmpCounter = 0; tmpCounter < conversation.Count; tmpCounter++)
        {
            IDictionary obj = (IDictionary)conversation[tmpCounter];

            EncounterConversation ec = new EncounterConversation();
            long.TryParse(obj["id"] + "", out ec.Id);
            int.TryParse(obj["sort_order"] + "", out ec.SortOrder);
            // Unlike the TryParse fields, int.Parse throws if "end" is missing or not numeric.
            ec.End = int.Parse(obj["end"] + "") == 1;

            IList texts = (IList)obj["conversation"];
            string[] textArr = new string[texts.Count];
            for (var tmpCounter2 = 0; tmpCounter2 < texts.Count; tmpCounter2++)
            {
                textArr[tmpCounter2] = texts[tmpCounter2] + "";
            }
            ec.Texts = textArr;
            
            e.Conversation.Add(ec);
        }

        IList answers = (IList)encounterDict["answers"];

        for (var tmpCounter = 0; tmpCounter < answers.Count; tmpCounter++)
        {
            IDictionary obj = (IDictionary)answers[tmpCounter];

            EncounterConversationAnswer eca = new EncounterConversationAnswer();
            long conversationId = 0;
            long nextConversationId = 0;

            int.TryParse(obj["sort_order"] + "", out eca.SortOrder);
            eca.Answer = obj["answer"] + "";
            eca.RewardType = obj["reward_type"] + "";
            eca.Success = int.Parse(obj["success"] + "") == 1;
            // If "reward" cannot be parsed, Reward stays 0.
            long.TryParse(obj["reward"] + "", out eca.Reward);

            // If the id cannot be parsed, or no conversation has that id, NextConversation stays
            // null and choosing this answer ends the encounter.
            if(long.TryParse(obj["next_encounter_conversation_id"] + "", out nextConversationId))
            {
                eca.NextConversation = e.Conversation.FirstOrDefault(x => x.Id == nextConversationId);
            }

            if (long.TryParse(obj["encounter_conversation_id"] + "", out conversationId))
            {
                // Every answer's encounter_conversation_id has to match a conversation parsed
                // above, because the result is used without a null check.
                EncounterConversation currentConversation = e.Conversation.FirstOrDefault(x => x.Id == conversationId);
                currentConversation.Answers.Add(eca);
            }
        }

        // NextEncounter is assigned only after the whole dictionary has been parsed.
        NextEncounter = e;
    }

    public void ShowEncounter()
    {
        if (NextEncounter != null)
        {
            PopupsManager.Instance.ShowPopup("EncounterPopup", true, true);
        }
    }

    public void Success()
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();
        postData.Add("i", NextEncounter.Id + "");
        postData.Add("c", Player.currentCityId + "");

        WwwManager.DoPost(WwwManager.API_URL + "set_encounter_success.php", postData, delegate (string results)
        {
            // The reply is only printed to the log.
            print(results);
        });
    }
}
