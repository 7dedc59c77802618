using UnityEngine;

// Star/progress bar of the passport, friend popup and résumé: scales the green bar child along x.
public class PassportStarProgressBar : MonoBehaviour
{
	// The bar that grows; the first child when none is set
	public Transform Bar;
	// The bar's x scale when full
	public float FullScale = 1f;

	// 0 is empty, 1 is full
	public void SetCapacity(float fraction)
	{
		if (Bar == null && transform.childCount > 0)
		{
			Bar = transform.GetChild(0);
		}
		if (Bar == null)
		{
			return;
		}

		// 0/0 (no stars in the game yet) gives NaN, shown as empty
		if (float.IsNaN(fraction))
		{
			fraction = 0f;
		}
		fraction = Mathf.Clamp(fraction, 0f, 1f);
		LeanTween.cancel(Bar.gameObject);
		LeanTween.scaleX(Bar.gameObject, FullScale * fraction, 0.5f).setEase(LeanTweenType.easeOutExpo);
	}
}
