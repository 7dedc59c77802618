/*
 * Ticket award effect. Awake hides the ticket, Animator and particles, and StartAnimation turns
 * the particles and Animator on. StartCountingUpTickets fades the tickets from half to full alpha
 * and marks the animation done at once.
 */
using UnityEngine;
public class QuestionTicketAward : MonoBehaviour
{


	public GameObject activeTicket = null;
	public AlphaScript ticketsObject = null;
	public GameObject ParticleSystem = null;
	public bool animationDone = true;

	void Awake()
	{
		animationDone = true;
		activeTicket.SetActive(false);
		gameObject.GetComponent<Animator>().enabled = false;
		ParticleSystem.SetActive(false);
	}

	public void StartAnimation()
	{
		animationDone = false;
		ParticleSystem.SetActive(true);
		gameObject.GetComponent<Animator>().enabled = true;
	}

	public void StartCountingUpTickets()
	{
		ticketsObject.Animate(0.5f, 1f, 0.2f);
		animationDone = true;
	}

}
