using UnityEngine;

// Salary progress bar of the mini-games: scales the bar child along x to the earned fraction.
public class GameProgressBarScript : MonoBehaviour
{
	// The bar that grows; the first child when none is set
	public Transform Bar;
	// The bar's x scale when full
	public float FullScale = 1f;

	// 0 is empty, 1 is full; past the goal the bar stays full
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

		fraction = Mathf.Clamp(fraction, 0f, 1f);
		LeanTween.cancel(Bar.gameObject);
		LeanTween.scaleX(Bar.gameObject, FullScale * fraction, 0.3f).setEase(LeanTweenType.easeOutExpo);
	}
}
