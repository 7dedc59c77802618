/*
 * Plays the award reveal for a question game. SetAwardObjectActive clears animationDone and starts
 * animateDiploma. When shouldStamp is true, animateDiploma shakes the placeholder and hands off to
 * stampDiploma. Otherwise it pops and tilts the award, and stopParticleSystem finishes the
 * animation. Both paths swap the visible SpriteRenderer from this object to activeAward, and both
 * end by setting animationDone back to true.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
public class QuestionGameAward : MonoBehaviour
{
	/// <summary>
	/// Picks the long path (shake, sound, stamp) over the short pop-and-tilt path; it is read when
	/// the coroutine starts.
	/// </summary>
	public bool shouldStamp = false;
	public GameObject activeAward = null;
	public GameObject Halo = null;
	public GameObject FailStamp = null;
	public GameObject SuccessStamp = null;
	public GameObject Stamp = null;
	/// <summary>
	/// This is false from SetAwardObjectActive until the last step of whichever path runs, and
	/// StopParticleSystem forces it true at once.
	/// </summary>
	public bool animationDone = true;

	void Awake()
	{
		animationDone = true;
		gameObject.GetComponent<Animator>().enabled = false;
	}

	public void SetAwardObjectActive(bool success = false, float startAfterTime = 0f)
	{
		animationDone = false;
		StartCoroutine(animateDiploma(success, startAfterTime));
	}

	IEnumerator animateDiploma(bool success, float startAfterTime)
	{
		// startAfterTime only delays this stamp path; the else branch starts immediately.
		if(shouldStamp)
		{
			yield return Yielders.Get(startAfterTime);
			bool shaking = true;
			if(success)
				Halo.SetActive(true);
			// Twenty repeats of a 0.1 s tilt toward -3 degrees give about two seconds of shaking.
			// The while loop below polls shaking each frame until the completion callback clears
			// it.
			LeanTween.rotateLocal(this.gameObject, new Vector3(0f, 0f, -3f), 0.1f).setEase(LeanTweenType.easeInOutBack).setRepeat(20).setOnComplete(()=>{
				shaking = false;
			});
			while(shaking) yield return null;
			if(success)
				Halo.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x=>x.Stop());
			// Hides this object's sprite and shows activeAward's, so the award replaces the
			// placeholder in place.
			this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			activeAward.GetComponent<SpriteRenderer>().enabled = true;
			if(success)
			{
				AudioHandler.Instance.PlayJobSuccessSound();
				yield return Yielders.Get(.5f);
			}
			else
			{
				AudioHandler.Instance.PlayJobFailedSound();
			}
			StartCoroutine(stampDiploma(success));
		}
		else
		{
			this.gameObject.GetComponent<SpriteRenderer>().enabled = false;
			activeAward.GetComponent<SpriteRenderer>().enabled = true;
			// The halo appears only when the 0.3 s enlarge finishes, at the peak of the pop.
			LeanTween.scale(activeAward, new Vector3(1.1f, 1.1f, 1), 0.3f).setEase(LeanTweenType.easeInExpo).setOnComplete(()=>{
				if(success)
					Halo.SetActive(true);
				LeanTween.scale(activeAward, new Vector3(1, 1, 1), 0.3f).setDelay(0.1f).setEase(LeanTweenType.easeOutExpo).setOnComplete(()=>{
				
				});
			});
			LeanTween.rotateLocal(activeAward, new Vector3(0, 0, -13.5f), 0.3f).setEase(LeanTweenType.easeInExpo).setOnComplete(()=>{
				LeanTween.rotateLocal(activeAward, new Vector3(0, 0, 0f), 0.3f).setDelay(0.1f).setEase(LeanTweenType.easeOutExpo).setOnComplete(()=>{
				});
			});
			StartCoroutine(stopParticleSystem());
		}

	}

	IEnumerator stampDiploma(bool success)
	{
		Vector3 originalPostition = activeAward.transform.position;
		// The scale and both moves run together for 1 s, growing the award fivefold toward world
		// x=0, y=0. The 1.5 s pause covers them with 0.5 s to spare.
		LeanTween.scale(activeAward, new Vector3(5, 5, 1), 1f).setEase(LeanTweenType.easeInExpo);
		LeanTween.moveX(activeAward, 0, 1f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveY(activeAward, 0, 1f).setEase(LeanTweenType.easeInOutSine);
		yield return Yielders.Get(1.5f);
		Stamp.SetActive(true);
		Stamp.GetComponent<AlphaScript>().Animate(0, 1, .3f);
		yield return Yielders.Get(.3f);
		// These are captured after the fade-in so the stamp can be tweened back to exactly this
		// pose further down.
		Vector3 stampOriginalPosition = Stamp.transform.localPosition;
		Vector3 stampOriginalScale = Stamp.transform.localScale;
		LeanTween.scale(Stamp, new Vector3(1f, 1f, 1f), .7f).setEase(LeanTweenType.easeInExpo);
		LeanTween.moveLocal(Stamp, new Vector3(0, 0, stampOriginalPosition.z), .7f).setEase(LeanTweenType.easeInExpo);
		yield return Yielders.Get(.6f);
		Stamp.GetComponent<AudioSource>().Play();
		yield return Yielders.Get(.3f);
		if(success)
			SuccessStamp.SetActive(true);
		else
			FailStamp.SetActive(true);
		LeanTween.scale(Stamp, stampOriginalScale, .5f).setEase(LeanTweenType.easeOutExpo);
		LeanTween.moveLocal(Stamp, stampOriginalPosition, .5f).setEase(LeanTweenType.easeOutExpo);
		yield return Yielders.Get(.5f);
		Stamp.GetComponent<AlphaScript>().Animate(1, 0, .3f);
		yield return Yielders.Get(.4f);

		Stamp.SetActive(false);
		// Returns the award to unit scale at local x=0, y=0; animationDone is set only after this
		// 1 s tween.
		LeanTween.scale(activeAward, new Vector3(1, 1, 1f), 1f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocalX(activeAward, 0, 1f).setEase(LeanTweenType.easeInOutSine);
		LeanTween.moveLocalY(activeAward, 0, 1f).setEase(LeanTweenType.easeInOutSine);
		yield return Yielders.Get(1f);
		animationDone = true;
	}

	IEnumerator stopParticleSystem()
	{
		// Ends the short path after one second, which outlasts the 0.7 s pop and tilt (0.3 s out,
		// 0.1 s delay, 0.3 s back).
		yield return Yielders.Get(1f);
		Halo.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x=>x.Stop());
		animationDone = true;
	}

	/// <summary>
	/// Stops the halo particles and marks the animation done immediately, without waiting for
	/// running coroutines or tweens.
	/// </summary>
	public void StopParticleSystem()
	{
		Halo.transform.GetComponentsInChildren<ParticleSystem>().ToList().ForEach(x=>x.Stop());
		animationDone = true;
	}

}
