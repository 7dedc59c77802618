/*
 * Scales PinchObject with a two-finger pinch. When either finger begins, it records the finger
 * separation and the current x scale. While both fingers move, the new scale is that start scale
 * times the ratio of the current separation to the start separation. Input is ignored while
 * popups, pin presses or loading are active. DefaultZoom animates the scale back to one and asks
 * CityDragController to recentre.
 */
using UnityEngine;
using System.Collections;

public class CityPinchController : MonoBehaviour {
    public static CityPinchController Instance;
	
    /// <summary>
    /// Both bounds are exclusive: a computed scale of exactly 1 or 2 is rejected, so the scale
    /// stops at the last value that was accepted inside the range.
    /// </summary>
    private float MAX_SCALE = 2.0f;
    private float MIN_SCALE = 1.0f;
    private Vector2 curDist = new Vector2(0.0f, 0.0f);
    private Vector2 origDist = new Vector2(0.0f, 0.0f);
    private float origScale;

    public GameObject PinchObject;

    void Awake() {
        Instance = this;
    }

    void Update() {
        if (Postcard.IsPopedUp || PinPointScript.MouseDown || 
            (PopupsManager.Instance != null && PopupsManager.Instance.Popups != null && PopupsManager.Instance.Popups.Count > 0) 
            || PopupsManager.Instance.Loading) {
            return;
        }
        
        if (Input.touchCount == 2) {
            Touch t0 = Input.GetTouch(0);
            Touch t1 = Input.GetTouch(1);

            if (t0.phase == TouchPhase.Began || t1.phase == TouchPhase.Began) {
                // A new finger landing re-baselines both distance and scale, so a pinch never
                // jumps.
                origDist = t0.position - t1.position;
                origScale = PinchObject.transform.localScale.x;
            }

            if (t0.phase == TouchPhase.Moved && t1.phase == TouchPhase.Moved) {
                curDist = t0.position - t1.position;

                // Example: fingers 100 px apart at the start and 150 now, with origScale 1.2,
                // gives 1.8, which is applied. At 200 px the result is 2.4, which is rejected.
                float dist = curDist.magnitude / origDist.magnitude;
                float scale = origScale * dist;

                if (scale < MAX_SCALE && scale > MIN_SCALE) {
                    // Z scale is kept unchanged.
                    PinchObject.transform.localScale = new Vector3(scale, scale, PinchObject.transform.localScale.z);
                }
            }
        }
    }
	
	// Default 1:1 zoom
	public void DefaultZoom() {
		// Runs only when the scale differs from one; scale and position animations then run
		// together, each lasting 0.4 s.
		if (PinchObject.transform.localScale != Vector3.one) {
			StartCoroutine (moveToDefaultZoom ());
			CityDragController.Instance.AnimateToCenter();
		}
	}
	
	/// <summary>
	/// Uses the same slerp-from-current easing as the drag recentre, then snaps to exactly one.
	/// </summary>
	IEnumerator moveToDefaultZoom() {
		float animationStartTime = Time.time;
		float animationTime = 0.4f;
		while (Time.time < (animationStartTime + animationTime)) {
			// Apply the slerp value to the animation
			Vector3 scale = Vector3.Slerp(PinchObject.transform.localScale, Vector3.one, (Time.time - animationStartTime) / animationTime);
			PinchObject.transform.localScale = scale;
			yield return null;
		}
		PinchObject.transform.localScale = Vector3.one;
		
		yield return null;
	}
}
