/*
 * Plays EncountersManager.NextEncounter as a dialogue. After a one-second wait it loads the
 * character image, then walks through the conversations: each text is shown in a speech bubble
 * whose callback advances to the next text, and after the last text the answers are laid out as
 * buttons. A conversation with no answers ends the popup if it is marked End, and otherwise moves
 * on to the next list index. Answer buttons call SetNextConversationItem to jump to a linked
 * conversation or finish. Finishing clears NextEncounter and closes the parent Popup.
 * currentConversation and currentText act as the shared cursor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EncounterPopupScript : MonoBehaviour
{
    public AsyncImageScript Silouhette;
    public GameObject SilouhetteContainer;
    public GameObject AnswerButton;
    public IList<EncounterConversationAnswerButton> AnswerButtons;

    private int currentConversation;
    private int currentText;

    private Vector3 speechBubblePosition = new Vector3(-1.5f, -1.84f, -0.1f);

	void Start ()
    {
        StartCoroutine(waitForEncounter());
    }

    IEnumerator waitForEncounter()
    {
        yield return Yielders.Get(1f);
        showEncounter();
    }

    private void showEncounter()
    {
        Silouhette.LoadImage(EncountersManager.NextEncounter.CharacterImageUrl, delegate()
        {
            showConversation();
        });
    }

    public void showConversation()
    {
        // An index past the last conversation ends the encounter.
        if (currentConversation >= EncountersManager.NextEncounter.Conversation.Count)
        {
            conversationDone();
        }
        else
        {
            EncounterConversation item = EncountersManager.NextEncounter.Conversation[currentConversation];

            currentText = 0;
            showTexts();
        }
    }

    private void conversationDone()
    {
        // Clearing NextEncounter lets the next RefreshEncounters call fetch a new encounter.
        EncountersManager.NextEncounter = null;
        GetComponentInParent<Popup>().Close();
    }

    private void showTexts()
    {
        EncounterConversation ec = EncountersManager.NextEncounter.Conversation[currentConversation];

        // The encounter has no tutorial character to wait for, as with the quest talker.
        SpeechBubble sb = SpeechBubble.Show(ec.Texts[currentText], delegate
        {
            currentText++;
            if (currentText < ec.Texts.Length)
            {
                showTexts();
            }
            else
            {
                showAnswers();
            }
        }, false);
        // The bubble is first parented to SceneContainer and its scale set to one. Because setting
        // a parent keeps the world transform, it keeps that world scale when it is moved under
        // SilouhetteContainer, and only its local position is set afterwards.
        sb.transform.parent = GameObject.Find("SceneContainer").transform;
        sb.transform.localScale = Vector3.one;
        sb.transform.parent = SilouhetteContainer.transform;
        sb.transform.localPosition = speechBubblePosition;
    }

    private void showAnswers()
    {
        EncounterConversation ec = EncountersManager.NextEncounter.Conversation[currentConversation];

        if (ec.Answers.Count > 0)
        {
            // The bottom-left and bottom-right viewport corners, converted to world units, give
            // the visible screen width used to space the answers.
            Vector3 leftPosition = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(0,0,0));
            Vector3 rightPosition = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>().ViewportToWorldPoint(new Vector3(1, 0, 0));
            float distance = Vector3.Distance(leftPosition, rightPosition);

            // Answers are spaced evenly across that width. With a width of 12 and 2 answers, aw =
            // 4, so the buttons sit at left + 4 and left + 8.
            float aw = distance / (ec.Answers.Count + 1);
            float x = leftPosition.x + aw;

            if (AnswerButtons == null)
            {
                AnswerButtons = new List<EncounterConversationAnswerButton>();
            }
            else
            {
                // Clear only drops the references; the old buttons were already hidden by
                // SetNextConversationItem.
                AnswerButtons.Clear();
            }

            foreach (EncounterConversationAnswer a in ec.Answers)
            {
                GameObject answerButton = GameObject.Instantiate(AnswerButton);
                EncounterConversationAnswerButton answerButtonScript = answerButton.GetComponent<EncounterConversationAnswerButton>();
                answerButtonScript.SetAnswer(a);
                answerButton.SetActive(true);
                answerButton.transform.parent = AnswerButton.transform.parent;
                answerButton.transform.localScale = AnswerButton.transform.localScale;
                // Each button is placed at y = -7 and Show slides it up to y = -4.
                answerButton.transform.localPosition = new Vector3(x, -7, -0.1f);

                AnswerButtons.Add(answerButtonScript);
                answerButtonScript.Show(new Vector3(x, -4, -0.1f));

                x += aw;
            }
        }
        else
        {
            if (ec.End)
            {
                conversationDone();
            }
            else
            {
                // A conversation without answers and not marked End falls through to the next
                // conversation in the list.
                currentConversation++;
                showConversation();
            }
        }
    }

    public void SetNextConversationItem(EncounterConversation ec)
    {
        // AnswerButtons must already exist here; it is created in showAnswers, which runs before
        // any answer button can be clicked.
        foreach(EncounterConversationAnswerButton eb in AnswerButtons)
        {
            eb.Hide();
        }
        AnswerButtons.Clear();

        if (ec != null)
        {
            // IndexOf compares by reference; this works because ParseEncounter links answers to
            // objects taken from this same list.
            currentConversation = EncountersManager.NextEncounter.Conversation.IndexOf(ec);
            showConversation();
        }
        else
        {
            conversationDone();
        }
    }
}
