/*
 * Moves one ticket in the tickets reward animation. On Start it gets a random animator phase and a
 * random x between -5 and 5, and begins a 3 to 8 second linear fall toward a nearby random point.
 * After 3 to 4 seconds moveToTickets cancels the fall, stops its particle emission and flies it
 * into ReceivedTickets.Target while it shrinks, then destroys it. A static flag on
 * ReceivedTicketsScript makes only the first ticket to land stop the counting sound.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Linq;
/// <summary>
/// Script for instantiation ticket and set up it for animation
/// </summary>
public class ReceivedTicketScript : MonoBehaviour
{
    public ReceivedTicketsScript ReceivedTickets;
    private LTDescr falling;
    private float time;

    void Start()
    {
        GetComponent<Animator>().SetTime(UnityEngine.Random.Range(0f, 3f));
        transform.position = new Vector3(UnityEngine.Random.Range(-5f, 5f), transform.position.y, transform.position.z);

        Vector3 fallPosition = new Vector3(transform.position.x + UnityEngine.Random.Range(-2f, 2f), UnityEngine.Random.Range(-2f, 2f), -0.4f);
        time = UnityEngine.Random.Range(3f, 8f);
        falling = LeanTween.move(gameObject, fallPosition, time)
            .setEase(LeanTweenType.linear);
        StartCoroutine(this.moveToTickets());
    }

    IEnumerator moveToTickets()
    {
        yield return Yielders.Get(UnityEngine.Random.Range(3f, 4f));
        // The fall is cancelled so it does not fight the move tween below.
        LeanTween.cancel(falling.uniqueId);

        var targetPos = ReceivedTickets.Target.transform.position;
        targetPos.z += 0.001f;

        gameObject.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(
            delegate (ParticleSystem x) {
                ParticleSystem.EmissionModule e = x.emission;
                e.enabled = false;
                // Particles already emitted play three times faster so they clear before the
                // ticket lands.
                x.playbackSpeed = 3f;
            }
        );


        var delay = UnityEngine.Random.Range(0.1f, 0.3f);
        // This local duration is separate from the time field and is shared by the scale and move
        // tweens, so they end together.
        var time = UnityEngine.Random.Range(0.5f, 1.3f);
        // The ticket shrinks to a fifth of its size during the flight.
        LeanTween.scale(gameObject, gameObject.transform.localScale * 0.2f, time)
            .setDelay(delay)
            .setEase(LeanTweenType.easeInSine);

        LeanTween.move(gameObject, ReceivedTickets.Target.transform.position, time)
            .setDelay(delay)
            .setEase(LeanTweenType.easeInSine);

        // The extra 0.01 seconds makes sure both tweens have finished before the object is
        // destroyed.
        yield return Yielders.Get(time + delay + 0.01f);


        // SoundStarted is reset in ReceivedTicketsScript.Start, so the sound is stopped once per
        // tickets popup.
        if (!ReceivedTicketsScript.SoundStarted)
        {
            ReceivedTicketsScript.SoundStarted = true;
            AudioHandler.Instance.StopCountingSound(3f, 0f);
        }

        Destroy(gameObject);
    }
}
