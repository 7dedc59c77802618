/*
 * Scales PinchObject uniformly, either through a two-finger pinch in Update or through the
 * LeanTween animations in ZoomIn, ZoomInMax and DefaultZoom. Each animation sets IsAnimating until
 * its last tween completes, and Update ignores touches while it is set, so a pinch can't fight a
 * running tween. Pinching is also ignored while GlobeScript.MONITOR is on, the location popup is
 * active or any popup is open. CurrentZoom copies the x scale every frame unless the monitor flag
 * returns early.
 */
using UnityEngine;

public class GlobeZoomer : MonoBehaviour {

	private float MAX_SCALE = 2.5f;
	private float MIN_SCALE = 0.8f;
	public float CurrentZoom;

	Vector2 curDist = new Vector2(0, 0);
	Vector2 origDist = new Vector2(0, 0);
	float origScale;

	public GameObject PinchObject;

	public bool IsAnimating;
	
	void Update () {
        if (GlobeScript.MONITOR == true) 
            return;

		if(!IsAnimating && Input.touchCount == 2)        
		{
			if((GlobeLocationPopupScript.Instance == null || !GlobeLocationPopupScript.Instance.gameObject.activeInHierarchy) && (PopupsManager.Instance == null || PopupsManager.Instance.Popups.Count == 0))
			{
				Touch touch0 = Input.GetTouch(0);
				Touch touch1 = Input.GetTouch(1);
		  
                if(touch0.phase == TouchPhase.Began || touch1.phase == TouchPhase.Began)
				{
					// The reference distance and scale are captured when either finger lands, so
					// later frames scale relative to the start of the pinch.
					origDist = touch0.position - touch1.position;
					origScale = PinchObject.transform.localScale.x;
				}
		  
				if (touch0.phase == TouchPhase.Moved && touch1.phase == TouchPhase.Moved) 
				{
					curDist = touch0.position - touch1.position; 
					// Scale follows the finger spread ratio: starting at scale 1 with fingers 200
					// px apart, moving to 300 px gives 1.5. A zero starting distance gives an
					// infinite or NaN ratio, which fails the range check below.
					float difference = curDist.magnitude / origDist.magnitude;
					float newScale = origScale * difference;
					// Bounds are exclusive and only the pinch checks them; out-of-range values are
					// dropped rather than clamped, so the scale stays at its last accepted value.
					if(newScale < MAX_SCALE && newScale > MIN_SCALE)
					{	
						PinchObject.transform.localScale = new Vector3(newScale, newScale, newScale);
					}
		     	}
			}
		}
        CurrentZoom = PinchObject.transform.localScale.x;
	}

	/// <summary>
	/// Animates to the absolute scale given by factor, not a multiple of the current scale, and
	/// skips the pinch range check.
	/// </summary>
	public void ZoomIn(float factor, float time)
	{
		IsAnimating = true;

		Vector3 initial = PinchObject.transform.localScale;
		Vector3 final = new Vector3(factor, factor, factor);
		LeanTween.value(PinchObject.gameObject, initial, final, time).setEase(LeanTweenType.easeInOutSine).setOnUpdate(delegate(Vector3 val)
		{
			PinchObject.transform.localScale = val;
		}).setOnComplete(delegate()
        {
	        IsAnimating = false;
        });
	}

	/// <summary>
	/// With zoomOut the scale first returns to 1 in half the time and then grows to MAX_SCALE in
	/// the other half; otherwise it goes straight to MAX_SCALE over the full time. IsAnimating
	/// clears only after the last tween.
	/// </summary>
	public void ZoomInMax(float time, bool zoomOut)
    {
		IsAnimating = true;

		Vector3 animationStartPos = PinchObject.transform.localScale;
        Vector3 maxScale = new Vector3(MAX_SCALE, MAX_SCALE, MAX_SCALE);

		if(zoomOut)
		{
			LeanTween.value(PinchObject.gameObject, animationStartPos, Vector3.one, time / 2).setEase(LeanTweenType.easeInOutSine).setOnUpdate(delegate(Vector3 val)
			{
				PinchObject.transform.localScale = val;
			}).setOnComplete(delegate()
			{
				animationStartPos = PinchObject.transform.localScale;
				LeanTween.value(PinchObject.gameObject, animationStartPos, maxScale, time / 2).setEase(LeanTweenType.easeInOutSine).setOnUpdate(delegate(Vector3 val)
				{
					PinchObject.transform.localScale = val;
				}).setOnComplete(delegate()
				{
					IsAnimating = false;
				});
			});
		}
		else
		{
			LeanTween.value(PinchObject.gameObject, animationStartPos, maxScale, time).setEase(LeanTweenType.easeInOutSine).setOnUpdate(delegate(Vector3 val)
			{
				PinchObject.transform.localScale = val;
			}).setOnComplete(delegate()
			{
				IsAnimating = false;
			});
		}
	}

	public void DefaultZoom()
	{
		IsAnimating = true;

		Vector3 initial = PinchObject.transform.localScale;
		Vector3 final = Vector3.one;
		LeanTween.value(PinchObject.gameObject, initial, final, 0.4f).setEase(LeanTweenType.easeInOutSine).setOnUpdate(delegate(Vector3 val)
		{
			PinchObject.transform.localScale = val;
		}).setOnComplete(delegate()
        {
	        IsAnimating = false;
        });
	}
}
