/*
 * Counts the cash earned in a job, animating the total on screen and filling a progress bar with
 * the fraction of the target salary reached. SetSuccessSalary sets the target and level and shows
 * that level's inactive diploma. AddCash switches the diploma to its active sprite once the total
 * meets the target and starts a diploma animation with sound, halo particles and a brief scale
 * pulse.
 */
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;

public class CashCounterScript : MonoBehaviour {
	public GameTimerScript GameTimer;
	public GameProgressBarScript ProgressBar;
	public TMPro.TextMeshPro cashText;
	public int CashAmount = 0;

	public SpriteRenderer Diploma;
	public ParticleSystem DiplomaHalo;

	public Sprite Diploma1Inactive;
	public Sprite Diploma1Active;
	public Sprite Diploma2Inactive;
	public Sprite Diploma2Active;
	public Sprite Diploma3Inactive;
	public Sprite Diploma3Active;

	public int SuccessSalary = 200;
	public int JobLevel = 1;

	private bool playedDiplomaSound = false;

	/// <summary>
	/// Finds the scene object named CashCounter on each access and returns that GameObject, not
	/// this script.
	/// </summary>
	public static GameObject Instance {
		get {
			return  GameObject.Find("CashCounter");
		}
	}

	public void SetSuccessSalary(int successSalary, int level) {
		SuccessSalary = successSalary;
		JobLevel = level;

		// Levels 3 and 2 get their own sprites; any other level uses level 1's.
		if(level == 3) {
			Diploma.sprite = Diploma3Inactive;
		}else if(level == 2) {
			Diploma.sprite = Diploma2Inactive;
		} else {
			Diploma.sprite = Diploma1Inactive;
		}
	}

	public void AddCash(int cashGained) {
		// A zero amount is ignored; negative amounts are added like any other.
		if(cashGained != 0) {
			CashAmount = CashAmount + cashGained;

			TextMeshProAnimator.Init(cashText.gameObject, CashAmount, 1);

			// A target of 0 is replaced by 200, so the division below never divides by zero. For
			// example, 150 cash against 200 fills the bar to 0.75.
			if(SuccessSalary == 0) {
				SuccessSalary = 200;
			}
			
			ProgressBar.SetCapacity((float)CashAmount / (float)SuccessSalary);

			if(CashAmount >= SuccessSalary) {
				// The flag is set inside animateDiploma after its 0.9 s wait; once set, calls
				// above the target only reapply the active sprite.
				if(!playedDiplomaSound) {
					StartCoroutine(animateDiploma());
				}

				if(JobLevel == 3) {
					Diploma.sprite = Diploma3Active;
				}else if(JobLevel == 2) {
					Diploma.sprite = Diploma2Active;
				} else {
					Diploma.sprite = Diploma1Active;
				}
			}
		}
	}

	public int GetCash() {
		return CashAmount;
	}

	public void SetCash(int cashAmount) {
		CashAmount = cashAmount;
		// Sets the text directly, with no counter animation and no progress bar update.
		cashText.text = cashAmount.ToString();
	}

	IEnumerator animateDiploma() {
		yield return Yielders.Get(0.9f);
		playedDiplomaSound = true;

		AudioHandler.Instance.PlayDiplomaSound();

		DiplomaHalo.gameObject.SetActive(true);
		StartCoroutine(stopParticleSystem());

		Vector3 origScale = Diploma.transform.localScale;
		Vector3 toScale = Diploma.transform.localScale;
		// Pulses the diploma to 110% of its scale over 0.2 s, then back to the original scale.
		toScale.Scale(new Vector3(1.1f, 1.1f, 1.1f));

		LeanTween.scale(Diploma.gameObject, toScale, 0.2f).setEase(LeanTweenType.easeOutExpo)
		.setOnComplete(()=>{
			LeanTween.scale(Diploma.gameObject, origScale, 0.2f).setEase(LeanTweenType.easeOutExpo);
		});

		StartCoroutine(stopParticleSystem());
	}

	IEnumerator stopParticleSystem () {
		// After 2 s, stops every ParticleSystem on this object or its children.
		yield return Yielders.Get(2f);
		List<ParticleSystem> allParticleSystems = this.gameObject.transform.GetComponentsInChildren<ParticleSystem>().ToList();
		allParticleSystems.ForEach(x => x.Stop());
	}
}
