/*
 * Shows a doubling effect by starting the Animator and particles, then counting the displayed cash
 * up to twice its value and writing the result back to QuestionControllerObject.
 */
using UnityEngine;
using System.Collections;
public class QuestionGameDoubleCash : MonoBehaviour
{
	public QuestionController QuestionControllerObject = null;
	public QuestionCashContainer CashContainer = null;
	public GameObject ParticleSystem = null;
	public bool animationDone = true;

	void Awake()
	{
		animationDone = true;
		gameObject.GetComponent<Animator>().enabled = false;
		ParticleSystem.SetActive(false);
	}

	public void StartAnimation()
	{
		animationDone = false;
		ParticleSystem.SetActive(true);
		gameObject.GetComponent<Animator>().enabled = true;
	}

	/// <summary>
	/// This must be run with StartCoroutine. It counts up by one per step while DoubleCoins runs
	/// alongside; for example, 50 becomes 100 in 50 steps of 0.01 s. Zero cash skips the loop.
	/// </summary>
	public IEnumerator StartCountingUpCash()
	{
		StartCoroutine(CashContainer.DoubleCoins());
		int currentCountCash = QuestionControllerObject.currentCash;
		int endCash = currentCountCash*2;
		while (currentCountCash < endCash)
		{
			currentCountCash++;
			CashContainer.CoinsText.text = currentCountCash.ToString();
			yield return Yielders.Get(.01f);
		}
		QuestionControllerObject.currentCash = currentCountCash;
		animationDone = true;
	}
}
