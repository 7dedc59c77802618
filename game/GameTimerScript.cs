using UnityEngine;
using TMPro;

// Mini-game countdown. When the time runs out the listener gets "PauseGame", which every mini-game
// controller uses to end the round (result popup, or a wrong answer in the quizzes).
public class GameTimerScript : MonoBehaviour
{
	public float timeLeft;

	// Shows the whole seconds left; a TextMeshPro child is used when none is set
	public TextMeshPro TimerText;

	private GameObject listener;
	private bool running;

	void Awake()
	{
		if (TimerText == null)
		{
			TimerText = GetComponentInChildren<TextMeshPro>();
		}
	}

	// Sets the round time and who is told when it runs out; the timer waits for StartTimer
	public void SetTimer(GameObject listener, float seconds)
	{
		this.listener = listener;
		timeLeft = seconds;
		running = false;
		showTime();
	}

	public void StartTimer()
	{
		running = true;
	}

	public void StopTimer()
	{
		running = false;
	}

	void Update()
	{
		if (!running)
		{
			return;
		}

		timeLeft -= Time.deltaTime;
		if (timeLeft <= 0f)
		{
			// Time is up: stop first, so a listener that restarts the timer is not overridden
			timeLeft = 0f;
			running = false;
			showTime();
			if (listener != null)
			{
				listener.SendMessage("PauseGame", SendMessageOptions.DontRequireReceiver);
			}
			return;
		}
		showTime();
	}

	private void showTime()
	{
		if (TimerText != null)
		{
			TimerText.text = Mathf.Ceil(timeLeft) + "";
		}
	}
}
