/*
 * Pans a draggable map object with the mouse or touch, and keeps it clamped so the sprite's edges
 * never come inside the orthographic camera's view. Every frame, Update recomputes the allowed
 * range from the camera size and the sprite bounds. While a popup or another drag is active it
 * ignores input; otherwise it moves DragObject by the world-space change in pointer position since
 * the previous frame. With two fingers down, the drag follows their midpoint. AnimateToCenter
 * slides the object back to the local position it had in Start, and CityPinchController calls it
 * when resetting zoom.
 */
using UnityEngine;
using System.Collections;

public class CityDragController : MonoBehaviour {
	/// <summary>
	/// Assigned in Awake, so other scripts reach whichever instance woke last.
	/// </summary>
	public static CityDragController Instance;
	
	public GameObject DragObject;
	private SpriteRenderer spriteObject;
	/// <summary>
	/// Pointer world position from the previous frame; each frame's drag delta is measured against
	/// it.
	/// </summary>
	private Vector3 lastPos;
	private bool mouseDown = false;
	private float worldScreenHeight;
	private float worldScreenWidth;
	private float spriteSizeY;
	private float spriteSizeX;
	private float spriteMarginHeight;
	private float spriteMarginWidth;
	private Vector3 worldMin;
	private Vector3 worldMax;
	/// <summary>
	/// Local position captured in Start; moveToCenter animates back to this.
	/// </summary>
	private Vector3 dragObjectOriginal;
	
	private float mouseUpTime;
	private bool usedTwoFingers;
	private bool isAnimating = false;
	private Vector3 animationStartPos;
	private float animationStartTime;
	
	private Camera orthographicCamera;

	void Awake() {
		Instance = this;
	}
	
	// Use this for initialization
	void Start () {
		spriteObject = DragObject.GetComponentInChildren<SpriteRenderer>();
		dragObjectOriginal = DragObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// Limits are rebuilt every frame, so they follow changes in camera size or in the sprite's
		// world-space bounds, such as scaling by the pinch controller.
		orthographicCamera = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		worldScreenHeight = orthographicCamera.orthographicSize;
		worldScreenWidth = orthographicCamera.orthographicSize * orthographicCamera.aspect;
		spriteSizeY = spriteObject.bounds.size.y;
		spriteSizeX = spriteObject.bounds.size.x;
		// orthographicSize is half the view height, so this is how far the sprite overhangs one
		// edge. Example: sprite 14 tall, size 5 gives a margin of 2, letting y range from -2 to 2.
		spriteMarginHeight = (spriteSizeY / 2) - worldScreenHeight;
		spriteMarginWidth = (spriteSizeX / 2) - worldScreenWidth;
		
		// A margin of 0.1 or less, including a negative one when the sprite is smaller than the
		// view, becomes 0 and pins that axis at 0.
		spriteMarginHeight = spriteMarginHeight > 0.1f ? spriteMarginHeight : 0;
		spriteMarginWidth = spriteMarginWidth > 0.1f ? spriteMarginWidth : 0;
		
		// The range is centred on the world origin, not on the object's starting position.
		worldMin = new Vector3 (-spriteMarginWidth, -spriteMarginHeight, 0);
		worldMax = new Vector3 (spriteMarginWidth, spriteMarginHeight, 0);
		
		// HACK: Global popups mouse block
		if (Postcard.IsPopedUp || WalkingPersonScript.MouseDown || PinPointScript.MouseDown || 
            (PopupsManager.Instance != null && PopupsManager.Instance.Popups != null && PopupsManager.Instance.Popups.Count > 0)) {
		    // Clearing the flag means a drag interrupted by a popup does not resume afterwards; a
		    // new press is required.
		    mouseDown = false;
		    return;
		}
		
		if (Input.GetMouseButtonDown(0)) { 
			if(GetComponent<BoxCollider2D>().bounds.Contains(orthographicCamera.ScreenToViewportPoint(Input.mousePosition))) {
				mouseUpTime = 0;
                mouseDown = true;
				// Seeding lastPos at the press makes the first drag delta zero, so the map does
				// not jump.
				lastPos = orthographicCamera.ScreenToWorldPoint (Input.mousePosition);
			}
		} else if(mouseDown) {
			if (Input.GetMouseButtonUp(0)) {
                mouseDown = false;
                mouseUpTime = Time.time;
			}
		}
		
		if (mouseDown) {
			mouseUpTime = 0;
			Vector3 pos;
			// On touch devices the first touch is used; otherwise the mouse position.
			if(Input.touches.Length > 0) {
				pos = orthographicCamera.ScreenToWorldPoint(Input.touches[0].position);
			} else {
				pos = orthographicCamera.ScreenToWorldPoint(Input.mousePosition);
			}

			// Got 2 touches - use the middle point
			if (Input.touchCount == 2) {
				var touch0 = Input.GetTouch (0);
				var touch1 = Input.GetTouch (1);
				
				pos = orthographicCamera.ScreenToWorldPoint (new Vector3 ((touch0.position.x + touch1.position.x) / 2, (touch0.position.y + touch1.position.y) / 2, 0));
				if (!usedTwoFingers) { // Resetting the offset position if it is the first 2 touches
					usedTwoFingers = true;
					// Without this, the jump from the single-finger point to the midpoint would be
					// applied as a drag delta.
					lastPos = pos;
				}
			} else if (usedTwoFingers) { // Resetting the offset position if it's from two touches to 1 touch
				usedTwoFingers = false;
				lastPos = orthographicCamera.ScreenToWorldPoint (Input.mousePosition);
			}
			
			// Getting the current position
			Vector3 currentDragPos = DragObject.transform.position;
			
			// Calculating the world position from the mouse/touch position with the offset
			Vector3 delta = pos - lastPos;
			// Each axis is clamped on its own after adding its delta. Example: worldMax.x 2, x
			// 1.5, delta 0.8 gives 2.3, clamped to 2.
			currentDragPos.x += delta.x;
			
			// MaxX Limit
			if (currentDragPos.x >= worldMax.x) {
				currentDragPos.x = worldMax.x;
			}
			// MinX Limit
			else if (currentDragPos.x <= worldMin.x) {
				currentDragPos.x = worldMin.x;
			}
			
			currentDragPos.y += delta.y;
			
			// MaxY Limit
			if (currentDragPos.y >= worldMax.y) {
				currentDragPos.y = worldMax.y;
			}
			// MinY Limit
			else if (currentDragPos.y <= worldMin.y) {
				currentDragPos.y = worldMin.y;
			}
			
			// Assigning new position
			DragObject.transform.position = currentDragPos;
			// Apply the offset
			lastPos = pos;
		} else if (mouseUpTime > 0 && (mouseUpTime + 3 < Time.time)) {
			mouseUpTime = 0;
		}
	}

	public void AnimateToCenter() {
		StartCoroutine (moveToCenter ());
	}
	
	/// <summary>
	/// Each frame slerps from the current position with the elapsed fraction, so movement eases out
	/// rather than being linear. At 0.2 s the fraction is 0.5.
	/// </summary>
	IEnumerator moveToCenter() {
		animationStartTime = Time.time;
		float animationTime = 0.4f;
		while (Time.time < ( animationStartTime + animationTime)) {
			// Apply the slerp value to the animation
			Vector3 pos = Vector3.Slerp(DragObject.transform.localPosition, dragObjectOriginal, (Time.time - animationStartTime) / animationTime);
			DragObject.transform.localPosition = pos;
			yield return null;
		}
		// The final snap is needed because the last loop frame runs with a fraction below 1.
		DragObject.transform.localPosition = dragObjectOriginal;
		
		yield return null;
	}
}
