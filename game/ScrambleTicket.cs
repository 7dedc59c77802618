/*
 * Shows one ticket sprite tied to the quizTickets count of the GuessController on the
 * "GuessHandler" object. Clicking an available ticket plays the success sound, greys the ticket
 * and spends one ticket, while clicking a greyed ticket plays the error sound. Each frame the
 * ticket greys itself once no tickets remain, and show restores it while at least one is left.
 */
using UnityEngine;

public class ScrambleTicket : MonoBehaviour {

	[HideInInspector]
	public bool isClickable = true;

	void Start()
	{
	}

	void Update()
	{
		// The handler is looked up by name every frame and on each call.
		GameObject handler = GameObject.Find("GuessHandler");
		GuessController script = handler.GetComponent<GuessController>();
		if (script.quizTickets <= 0 && isClickable == true)
		{
			fade();
		}

		if (Input.GetMouseButtonDown(0))
		{
			//Cast a ray so we can detect what we touch
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray,Mathf.Infinity);

			if (hit.collider != null && hit.collider.transform == transform)
			{
				mouseDown();
			}
		}
	}

	public void show()
	{
		GameObject handler = GameObject.Find("GuessHandler");
		GuessController script = handler.GetComponent<GuessController>();
		if (script.quizTickets >= 1)
		{
			SpriteRenderer s = this.gameObject.GetComponent<SpriteRenderer>();
			s.color = new Color32(255, 255, 255, 255);
			isClickable = true;
		}
	}
	public void fade()
	{
		SpriteRenderer s = this.gameObject.GetComponent<SpriteRenderer>();
		s.color = new Color(0.4f, 0.4f, 0.4f, 1f);
		isClickable = false;

	}
	void mouseDown ()
	{
		GameObject handler = GameObject.Find("GuessHandler");
		GuessController script = handler.GetComponent<GuessController>();
		if (isClickable == false)
		{
			script.soundError.Play ();
		}
		// isClickable is false after the first accepted click, so one ticket sprite spends at most
		// one ticket until show re-enables it.
		if (isClickable == true && script.quizTickets >= 1)
		{
			script.soundSucccess.Play ();
			isClickable = false;
			SpriteRenderer s = this.gameObject.GetComponent<SpriteRenderer> ();
			s.color = new Color(0.4f, 0.4f, 0.4f, 1f);
			script.quizTickets--;
		}
			

	}
}
