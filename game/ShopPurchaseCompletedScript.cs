/*
 * Shows and hides the purchase-completed panel with a slide between y -10 and 0, success particles
 * and a sound. Hide also runs a one-shot HideCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopPurchaseCompletedScript : MonoBehaviour
{
	public ParticleSystem SuccessParticles;

	private ParticleSystem.EmissionModule psemit;
	public bool IsHiding;

	public Action HideCallback;

	public void Awake()
	{
		// The emission module is cached once so that Show and Hide can toggle particle emission.
		psemit = SuccessParticles.emission;
	}

	public IEnumerator Hide()
	{
		// IsHiding stops a second Hide from restarting the animation, but such a call still runs
		// any pending HideCallback right away.
		if (!IsHiding)
		{
			IsHiding = true;
			psemit.enabled = false;

			GetComponent<Animator>().SetBool("close", true);
			LeanTween.move(this.gameObject, new Vector3(this.gameObject.transform.position.x, -10, this.gameObject.transform.position.z), .4f).setEase(LeanTweenType.easeInOutCubic);

			yield return Yielders.Get(.5f);

			SuccessParticles.gameObject.SetActive(false);
			IsHiding = false;
		}

		if (HideCallback != null)
		{
			HideCallback();
			HideCallback = null;
		}
	}

	public IEnumerator Show()
	{
		gameObject.SetActive(true);
        SuccessParticles.gameObject.SetActive(true);
		psemit.enabled = true;
		gameObject.transform.position = new Vector3(gameObject.transform.position.x, -10, gameObject.transform.position.z);
		LeanTween.move(this.gameObject, new Vector3(this.gameObject.transform.position.x, 0, this.gameObject.transform.position.z), .4f).setEase(LeanTweenType.easeInOutCubic);
		gameObject.GetComponent<Animator>().SetBool("close", false);

		// The sound waits 0.4 s, matching the slide-in tween.
		yield return Yielders.Get(.4f);

		AudioHandler.Instance.PlayPurchaseCompleteSound();
	}

}
