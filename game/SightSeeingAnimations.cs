/*
 * Attaches a looping two-part particle flash to a pinpoint as its attention animation.
 * InitPinpointAnimation copies the prefab under the pinpoint at the prefab's own local offset,
 * links both objects, stops the particles and starts the loop. Each cycle flashes only when the
 * pinpoint is neither pending show nor hidden by default.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SightSeeingAnimations : MonoBehaviour
{
	public GameObject Child;
	private ParticleSystem mainFlash;
	private ParticleSystem childFlash;
	private ParticleSystem.EmissionModule mainFlashEmitter;
	private ParticleSystem.EmissionModule childFlashEmitter;

	public PinPointScript PinPointScriptObject;

	public static void InitPinpointAnimation(GameObject Prefab, PinPointScript ParentPinPoint)
	{
		// The prefab's local position is read before parenting and then reused as the offset under
		// the pinpoint.
		Vector3 PositonOffset = Prefab.transform.localPosition;
		GameObject NewAnimationObject = UnityEngine.Object.Instantiate(Prefab);
		SightSeeingAnimations Animation = NewAnimationObject.GetComponent<SightSeeingAnimations>();
		Animation.PinPointScriptObject = ParentPinPoint;
		NewAnimationObject.transform.parent = ParentPinPoint.transform;
		NewAnimationObject.transform.localPosition = PositonOffset;

		ParentPinPoint.AttentionAnimation = NewAnimationObject;

		// Awake has already run during Instantiate, so both particle systems are set by this
		// point.
		Animation.mainFlash.Stop();
		Animation.childFlash.Stop();

		Animation.StartAnimationLoop();
	}

	public void Awake()
	{
		mainFlash = this.GetComponent<ParticleSystem>();
		childFlash = Child.GetComponent<ParticleSystem>();
		mainFlashEmitter = this.GetComponent<ParticleSystem>().emission;
		childFlashEmitter = Child.GetComponent<ParticleSystem>().emission;
	}

	public void StartAnimationLoop()
	{
		StartCoroutine(animationLoop());
	}

	public IEnumerator animationLoop()
	{
		if(PinPointScriptObject.pendingShow == false && PinPointScriptObject.hiddenByDefault == false)
		{
			yield return Yielders.Get(2f);
			mainFlash.Play();
			childFlash.Play();
			// Emission is switched along with Play and Stop, so no particles spawn between cycles.
			mainFlashEmitter.enabled = true;
			childFlashEmitter.enabled = true;
		}

		yield return Yielders.Get(4f);
		mainFlash.Stop();
		childFlash.Stop();
		mainFlashEmitter.enabled = false;
		childFlashEmitter.enabled = false;
		// Each cycle starts a new coroutine. It lasts 6 s when it flashes and 4 s otherwise, and
		// checks the pinpoint flags again every time.
		StartCoroutine(animationLoop());
	}
}
