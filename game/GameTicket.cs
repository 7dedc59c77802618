using UnityEngine;

// The joker ticket of the quiz games (found as "GameTicket"): tapping it while shown strikes out a
// wrong answer through the quiz controller's UseTicket.
public class GameTicket : MonoBehaviour
{
	// The quiz controller that gets "UseTicket" when the ticket is tapped
	public GameObject Listener;

	private bool usable;

	// Shows the ticket at full alpha, ready to be used on the current question
	public void Show()
	{
		usable = true;
		gameObject.SetActive(true);
		alphaScript().Animate(alphaScript().alpha, 1f, 0.2f);
	}

	// Dims the ticket: it cannot be used again on this question
	public void Fade()
	{
		usable = false;
		alphaScript().Animate(alphaScript().alpha, 0.3f, 0.2f);
	}

	void Clicked()
	{
		if (!usable)
		{
			return;
		}

		// Hides the tutorial finger (GameTicketFinger) for good
		PlayerPrefs.SetInt("USED_GAME_TICKET", 1);
		if (Listener != null)
		{
			Listener.SendMessage("UseTicket", SendMessageOptions.DontRequireReceiver);
		}
	}

	private AlphaScript alphaScript()
	{
		AlphaScript a = GetComponent<AlphaScript>();
		if (a == null)
		{
			a = gameObject.AddComponent<AlphaScript>();
		}
		return a;
	}
}
