using UnityEngine;

// Progress bar: scales the bar child along x to the fraction reached (the salary in the mini-games).
public class GameProgressBarScript : MonoBehaviour
{
	// The bar that grows; the first child when none is set
	public Transform Bar;
	// The bar's x scale when full
	public float FullScale = 1f;
	public float Seconds = 0.3f;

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

		// 0/0 (nothing to reach yet) gives NaN, shown as empty
		if (float.IsNaN(fraction))
		{
			fraction = 0f;
		}
		fraction = Mathf.Clamp(fraction, 0f, 1f);
		LeanTween.cancel(Bar.gameObject);
		LeanTween.scaleX(Bar.gameObject, FullScale * fraction, Seconds).setEase(LeanTweenType.easeOutExpo);
	}
}
