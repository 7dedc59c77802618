/*
 * Data model for an encounter, filled by EncountersManager.ParseEncounter. An encounter owns an
 * ordered list of conversations, each conversation holds lines of text and the answers offered
 * after them, and an answer can link to the conversation that follows it. The constructors create
 * empty lists, so parsing can append to them directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Encounter
{
    public long Id;
    public string Name;
    public string CharacterImageUrl;
    public IList<EncounterConversation> Conversation;

    public Encounter()
    {
        Conversation = new List<EncounterConversation>();
    }

    public override string ToString()
    {
        return string.Format("[Encounter Id={0}, Name={1}, CharacterImageUrl={2}, Conversations={3}]", 
            Id, Name, CharacterImageUrl, Conversation.Count);
    }
}

public class EncounterConversation
{
    public long Id;
    public int SortOrder;
    public bool End;
    /// <summary>
    /// EncounterPopupScript shows these texts one speech bubble at a time, in order. ToString reads
    /// Texts.Length, so Texts must be set before it is called.
    /// </summary>
    public string[] Texts;
    public IList<EncounterConversationAnswer> Answers;

    public EncounterConversation()
    {
        Answers = new List<EncounterConversationAnswer>();
    }

    public override string ToString()
    {
        return string.Format("[EncounterConversation Id={0}, SortOrder={1}, Texts={2}, Answers={3}]", 
            Id, SortOrder, Texts.Length, Answers.Count);
    }
}

public class EncounterConversationAnswer
{
    public int SortOrder;
    public string Answer;
    public string RewardType;
    public long Reward;
    /// <summary>
    /// Choosing an answer with Success set makes the button call
    /// EncountersManager.Instance.Success.
    /// </summary>
    public bool Success;
    /// <summary>
    /// A null NextConversation ends the encounter when this answer is chosen.
    /// </summary>
    public EncounterConversation NextConversation;

    public override string ToString()
    {
        return string.Format("[EncounterConversationAnswer Answer={0}, RewardType={1}, Reward={2}]", 
            Answer, RewardType, Reward);
    }
}
