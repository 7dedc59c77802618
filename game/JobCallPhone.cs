/*
 * Plays a phone-call sequence on a phone sprite: WriteNumbers types a number while lighting each
 * key, StartCall plays ringing tones, DuringCall starts the talk audio and a seconds counter, and
 * CallEnded blinks an end message and restores the idle look. The methods are meant to run in that
 * order, and each one hides the text left from the step before. They share the SpriteRenderer
 * sprite and the three text objects, and OnEnable resets those texts so a re-enabled phone starts
 * blank.
 */
using System.Collections;
using TMPro;
using UnityEngine;


public class JobCallPhone : MonoBehaviour
{
    // Sprites
    public Sprite BeforeCallSprite;
    public Sprite DuringCallSprite;

    // Call texts
    public GameObject CallingText;
    public GameObject DuringCallCounterText;
    public GameObject CallEndedText;

    // Sound
    public AudioSource DialSound;
    public AudioSource TonesSound;
    public AudioSource TalkSound;

    // Number clicks / texts
    public TextMeshPro PhoneNumber;
    /// <summary>
    /// Indexed by key: digits 0 to 9 use their own entries, '+' uses entry 10 and the OK key uses
    /// entry 12, so at least 13 entries are needed.
    /// </summary>
    public Transform[] NumberClickPositions;


    // Booleans
    private bool callActive = true;

    public void OnEnable()
    {
        CallingText.SetActive(false);
        DuringCallCounterText.SetActive(false);
        CallEndedText.SetActive(false);
    }

    /// <summary>
    /// Each character takes one timeBetweenLetters wait, plus one wait before typing and two for
    /// the OK key; for "+1 2" at the default 0.4 s that is 1 + 4 + 2 waits, 2.8 s in all.
    /// </summary>
    public IEnumerator WriteNumbers(string text, float timeBetweenLetters = 0.4f)
    {
        PhoneNumber.gameObject.SetActive(true);
        PhoneNumber.text = string.Empty;

        DialSound.Play();

        yield return Yielders.Get(timeBetweenLetters);

        char[] lettersArray = text.ToCharArray();
        int lettersCount = lettersArray.Length;

        for (int i = 0; i < lettersCount; i++)
        {
            //this typed text will hold the text with the added letters
            PhoneNumber.text += lettersArray[i];
            // '+' becomes "10" so it parses to key 10; spaces only wait, and any other non-digit
            // character makes int.Parse throw.
            string hoverArrayPosition = lettersArray[i].ToString().Replace("+", "10");
            if (!hoverArrayPosition.Equals(" "))
            {
                NumberClickPositions[int.Parse(hoverArrayPosition)].gameObject.SetActive(true);
                yield return Yielders.Get(timeBetweenLetters);
                NumberClickPositions[int.Parse(hoverArrayPosition)].gameObject.SetActive(false);
            }
            else
            {
                yield return Yielders.Get(timeBetweenLetters);
            }
        }

        // Press the OK
        yield return Yielders.Get(timeBetweenLetters);
        NumberClickPositions[12].gameObject.SetActive(true);
        yield return Yielders.Get(timeBetweenLetters);
        NumberClickPositions[12].gameObject.SetActive(false);
    }

    public void StartCall()
    {
        TonesSound.Play();
        CallingText.SetActive(true);
        GetComponent<SpriteRenderer>().sprite = DuringCallSprite;
    }

    public void DuringCall(int callTime)
    {
        TonesSound.Stop();

        // Starts the talk clip at a random offset that leaves callTime seconds before its end; a
        // 60 s clip with callTime 20 starts somewhere between 0 and 40 s.
        TalkSound.time = Random.Range(0f, TalkSound.clip.length - callTime);
        TalkSound.Play();
        // Fades the talk volume from 0 to 0.7 over half a second instead of starting at full
        // level.
        LeanTween.value(gameObject, 0f, 0.7f, 0.5f).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
        {
            TalkSound.volume = val;
        }
            );

        CallingText.SetActive(false);
        DuringCallCounterText.SetActive(true);
        GetComponent<SpriteRenderer>().sprite = DuringCallSprite;

        StartCoroutine(CallTimeCounter(callTime));
    }

    /// <summary>
    /// Shows 00:00 up to callTime inclusive, one step per second, so callTime 5 gives six updates
    /// over about six seconds.
    /// </summary>
    public IEnumerator CallTimeCounter(int callTime)
    {
        TextMeshPro timeCounterText = DuringCallCounterText.GetComponent<TextMeshPro>();

        int time = 0;
        while (time <= callTime)
        {
            timeCounterText.text = "00:" + time.ToString("00");
            time++;

            yield return Yielders.Get(1f);
        }
    }

    public void CallEnded()
    {
        CallingText.SetActive(false);
        DuringCallCounterText.SetActive(false);
        StartCoroutine(blinkCallEnded());
    }

    /// <summary>
    /// Blinks twice at 0.4 s per step, then restores the idle sprite and hides the number, which
    /// WriteNumbers shows again on the next dial.
    /// </summary>
    private IEnumerator blinkCallEnded()
    {
        CallEndedText.SetActive(true);
        yield return Yielders.Get(0.4f);
        CallEndedText.SetActive(false);
        yield return Yielders.Get(0.4f);
        CallEndedText.SetActive(true);
        yield return Yielders.Get(0.4f);
        CallEndedText.SetActive(false);
        GetComponent<SpriteRenderer>().sprite = BeforeCallSprite;

        // Disable number
        PhoneNumber.gameObject.SetActive(false);
    }
}
