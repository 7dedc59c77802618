/*
 * Mirrors a job call in a speech bubble: StartCall types calling dots, DuringCall swaps to the
 * talking object, and CallEnded fires the yes or no animator trigger and shows the matching text
 * 1.8 s later. OnEnable hides the later stages and resets the animator so a reopened bubble starts
 * over.
 */
using System.Collections;
using UnityEngine;

public class JobCallSpeechBubble : MonoBehaviour
{
    // Call texts
    public GameObject CallingObject;
    public TextTyper CallingDots;
    public GameObject DuringCallObject;

    public GameObject AfterCallYesText;
    public GameObject AfterCallNoText;

    public void OnEnable()
    {
        DuringCallObject.SetActive(false);
        AfterCallYesText.SetActive(false);
        AfterCallNoText.SetActive(false);

        // Without the Reset trigger the animator could stay in the previous call's answer state.
        DuringCallObject.GetComponent<Animator>().SetTrigger("Reset");
    }

    public void StartCall()
    {
        CallingObject.SetActive(true);
        DuringCallObject.SetActive(false);

        StartCoroutine(CallingDots.WriteLetters(".................", 0.12f));
    }

    public void DuringCall()
    {
        CallingObject.SetActive(false);
        DuringCallObject.SetActive(true);
    }

    public void CallEnded(bool jobAnswer)
    {
        if (jobAnswer)
        {
            DuringCallObject.GetComponent<Animator>().SetTrigger("AnswerYes");
        }
        else
        {
            DuringCallObject.GetComponent<Animator>().SetTrigger("AnswerNo");
        }

        StartCoroutine(waitWithAfterText(jobAnswer));
    }

    private IEnumerator waitWithAfterText(bool jobAnswer)
    {
        yield return Yielders.Get(1.8f);

        if (jobAnswer)
        {
            AfterCallYesText.gameObject.SetActive(true);
        }
        else
        {
            AfterCallNoText.gameObject.SetActive(true);
        }
    }
}
