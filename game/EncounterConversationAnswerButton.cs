/*
 * One answer button in the encounter popup. SetAnswer shows the answer's text. Clicked acts only
 * once: it reports success when the answer is flagged, asks the popup to move to the linked
 * conversation (which hides every answer button), then grants the reward named by RewardType and
 * records a result key for the reward display. Show slides the button up 3 units and Hide slides
 * it down 3 units, each over 0.2 seconds; Hide destroys the object at the end.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class EncounterConversationAnswerButton : MonoBehaviour
{
    public EncounterPopupScript EncounterPopup;
    public EncounterConversationAnswer Answer;
    public TextMeshPro Text;

    private bool answered;

    public void SetAnswer(EncounterConversationAnswer answer)
    {
        Answer = answer;
        Text.text = answer.Answer;
    }

    void Clicked()
    {
        // The answered flag stops repeated clicks during the hide animation from granting the
        // reward a second time.
        if (answered)
        {
            return;
        }
        answered = true;

        if (Answer.Success)
        {
            EncountersManager.Instance.Success();
        }

        // This runs before the reward is granted; Hide only starts a coroutine, so the rest of
        // this method still runs in the same frame.
        EncounterPopup.SetNextConversationItem(Answer.NextConversation);

        if (!string.IsNullOrEmpty(Answer.RewardType))
        {
            if (Answer.RewardType.Equals("COINS"))
            {
                // The cast to int truncates the long reward, so a value above int.MaxValue wraps
                // around.
                CurrencyManager.AddCoins((int)Answer.Reward);
                ParameterPassing.PutResult("only_show_cash", Answer.Reward + "");
                Debug.Log("Should get " + Answer.Reward + " coins.");
            }
            else if (Answer.RewardType.Equals("TICKETS"))
            {
                CurrencyManager.AddTickets((int)Answer.Reward);
                ParameterPassing.PutResult("only_show_tickets", Answer.Reward + "");
                Debug.Log("Should get " + Answer.Reward + " tickets.");
            }
            else if (Answer.RewardType.Equals("ITEM"))
            {
                // Grant completes asynchronously; the result key is recorded in the callback
                // whether the grant succeeded or not.
                Item.Grant(Answer.Reward, delegate (bool success) {
                    Debug.Log("Item " + Answer.Reward + " granted: " + success);
                    ParameterPassing.PutResult("only_show_item", Answer.Reward + "");
                });
            }
            else if (Answer.RewardType.Equals("ROBBED"))
            {
                Debug.Log("Should get robbed.");
            }
        }
    }

    public void Show(Vector3 to)
    {
        StartCoroutine(doShow(to));
    }

    IEnumerator doShow(Vector3 to)
    {
        float time = 0.2f;
        float animationStartTime = Time.time;
        // The button starts 3 units below its target and slides up to it.
        Vector3 from = new Vector3(to.x, to.y - 3, to.z);

        while (Time.time < animationStartTime + time)
        {
            transform.localPosition = Vector3.Lerp(from, to, (Time.time - animationStartTime) / time);
            yield return null;
        }

        transform.localPosition = to;

        yield return null;
    }

    public void Hide()
    {
        StartCoroutine(doHide());
    }

    IEnumerator doHide()
    {
        float time = 0.2f;
        float animationStartTime = Time.time;
        Vector3 from = gameObject.transform.localPosition;
        Vector3 to = new Vector3(from.x, from.y - 3, from.z);

        while (Time.time < animationStartTime + time)
        {
            transform.localPosition = Vector3.Lerp(from, to, (Time.time - animationStartTime) / time);
            yield return null;
        }

        transform.localPosition = to;

        // The coroutine waits one more frame at the final position before the object is destroyed.
        yield return null;

        Destroy(gameObject);
    }
}
