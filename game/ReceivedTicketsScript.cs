/*
 * Shows a tickets reward. It clones the Ticket template under TicketParent, one per frame, and
 * each clone runs ReceivedTicketScript to fly to Target. Once the parent holds a single child it
 * shows the summary text.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// Script for instantiation tickets and set up it for animation
/// </summary>
public class ReceivedTicketsScript : MonoBehaviour
{
    public static bool SoundStarted;

    public GameObject Target;


    // GUI objects
    public GameObject Ticket;
    public GameObject TicketParent;
    public GameObject TicketsSummary;
    public TextMeshPro TicketsText;

    private bool started = false;

    /// <summary>
    /// Ticket count to spawn; SetTickets replaces the default of 10.
    /// </summary>
    private int tickets = 10;

    public void SetTickets(long addedTickets)
    {
        this.TicketsText.text = "+" + addedTickets;
        // Mathf.Lerp clamps its fraction, so the count runs from 5 to 20. For example, 25 tickets
        // gives 12.5, which Mathf.Round turns into 12, and 100 tickets gives 20.
        tickets = (int)Mathf.Round(Mathf.Lerp(5f, 20f, (addedTickets / 50f)));
    }

    void Awake() {
        TicketsSummary.SetActive(false);
    }

    void Start () {
        SoundStarted = false;
        StartCoroutine(startAnimation());
    }

    void Update()
    {
        // Until started, the spawn loop is still filling the parent. After that the coroutine is
        // started again on every frame the parent is down to one child.
        if (started && TicketParent.transform.childCount == 1)
        {
            StartCoroutine(stopSoundSlow());
        }
    }

    IEnumerator startAnimation()
    {
        yield return null;

        for (int i = 0; i < this.tickets; i++)
        {
            var newCoin = Instantiate(this.Ticket);
            newCoin.transform.parent = this.TicketParent.transform;
            newCoin.transform.localScale = this.Ticket.transform.localScale;
            newCoin.SetActive(true);
            yield return null;
        }

        started = true;
        yield return Yielders.Get(3.5f);
        // The HUD currency values are refreshed 3.5 seconds after the last ticket spawns.
        CurrencyManager.Instance.Refresh(true);
    }


    IEnumerator stopSoundSlow()
    {
        yield return Yielders.Get(0.2f);
        // Activate all texts
        TicketsSummary.SetActive(true);
    }
}
