/*
 * Moves a water-beam object by drag input and puts out fires under it. ShowBeam slides it to
 * StartPosition over one second and then sets allowMove. HideBeam clears allowMove at once and
 * slides the beam to a fixed low position over two seconds. While allowMove is set, Update turns
 * pointer input into rigidbody velocity and calls ReduceFire on burning windows under the beam. It
 * then clamps the beam to the camera bounds taken in Start.
 */
using UnityEngine;
using System.Collections;

public class FirefighterWaterBeam : MonoBehaviour
{
	private bool allowMove = false;

	public Vector3 screenTopLeft;
	public Vector3 screenBottomRight;
	private Vector3 startAimPos;
	Vector3 direction;
	Camera cam;
	Rigidbody2D rb2d;
	public GameObject mousePositionObject;
	public GameObject mousePositionAimObject;

	public Vector3 StartPosition = new Vector3(-1.75f, -0.98f, -0.5f);

	void Awake ()
	{
		// Activated here so Start can read its position as the first aim anchor.
		mousePositionObject.SetActive (true);
	}

	void Start ()
	{
		cam = CameraHandler.Instance (gameObject).OrthographicCamera.GetComponent<Camera> ();
		rb2d = GetComponent<Rigidbody2D> ();

		// Viewport (0,1) and (1,0) map to the world corners used for clamping; they are computed
		// only here.
		screenTopLeft = cam.ViewportToWorldPoint (new Vector3 (0, 1, 0));
		screenBottomRight = cam.ViewportToWorldPoint (new Vector3 (1, 0, 0));
		startAimPos = mousePositionObject.transform.position;
	}

	public void ShowBeam ()
	{
		StartCoroutine (doShowBeam ());
	}

	public void HideBeam ()
	{
		allowMove = false;
		StartCoroutine (doHideBeam ());
	}

	IEnumerator doShowBeam ()
	{
		float time = 1f;
		float animationStartTime = Time.time;

		Vector3 from = transform.localPosition;

		// The Lerp factor runs from 0 toward 1 over the duration; the line after the loop snaps to
		// the exact end, since the last frame usually stops short.
		while (Time.time < animationStartTime + time) {
			transform.localPosition = Vector3.Lerp (from, StartPosition, (Time.time - animationStartTime) / time);

			yield return null;
		}

		transform.localPosition = StartPosition;

		allowMove = true;
	}

	IEnumerator doHideBeam ()
	{
		float time = 2f;
		float animationStartTime = Time.time;

		Vector3 from = transform.localPosition;
		Vector3 to = new Vector3 (-0.89f, -6.58f, -0.5f);

		while (Time.time < animationStartTime + time) {
			transform.localPosition = Vector3.Lerp (from, to, (Time.time - animationStartTime) / time);

			yield return null;
		}

		transform.localPosition = to;
	}

	void Update ()
	{
		if (cam == null) {
			cam = CameraHandler.Instance (gameObject).OrthographicCamera.GetComponent<Camera> ();
		}

		if (allowMove) {
			// Only the first touch is read: Began anchors and aims, Moved or Stationary keep
			// aiming, and any other phase stops. The mouse is read only when there are no touches.
			if (Input.touches.Length > 0) {
				Touch currentTouch = Input.touches [0];
				if (currentTouch.phase == TouchPhase.Began) {
					startAiming (currentTouch.position);
					updateAiming (currentTouch.position);
				} else if (currentTouch.phase == TouchPhase.Moved || currentTouch.phase == TouchPhase.Stationary)
					updateAiming (currentTouch.position);
				else
					endAiming ();
			} else if (Input.GetMouseButtonDown (0)) {
				startAiming (Input.mousePosition);
				updateAiming (Input.mousePosition);
			} else if (Input.GetMouseButton (0)) {
				updateAiming (Input.mousePosition);
			} else if (Input.GetMouseButtonUp (0)) {
				endAiming ();
			}

			// Converting the beam's position to screen space and back gives a ray at the beam, and
			// RaycastAll with a zero direction returns the colliders covering that point.
			Ray ray = cam.ScreenPointToRay (cam.WorldToScreenPoint (gameObject.transform.position));
			Vector2 mousePos2D = new Vector2 (ray.origin.x, ray.origin.y);

			RaycastHit2D[] hit2D = Physics2D.RaycastAll (mousePos2D, new Vector2 (0.0f, 0.0f));
			foreach (RaycastHit2D h in hit2D) {
				FirefighterWindow window = h.transform.GetComponent<FirefighterWindow> ();

				// Each burning window that is hit is reduced once per frame.
				if (window != null && window.Fire.Burning) {
					window.ReduceFire ();
				}
			}

			// Each axis is clamped separately and only its velocity component is zeroed, so the
			// beam can still slide along the edge.
			if (gameObject.transform.position.x > screenBottomRight.x) {
				rb2d.velocity = new Vector2 (0f, rb2d.velocity.y);
				gameObject.transform.position = new Vector3 (screenBottomRight.x, gameObject.transform.position.y, gameObject.transform.position.z);
			}
			
			if (gameObject.transform.position.x < screenTopLeft.x) {
				rb2d.velocity = new Vector2 (0f, rb2d.velocity.y);
				gameObject.transform.position = new Vector3 (screenTopLeft.x, gameObject.transform.position.y, gameObject.transform.position.z);
			}

			if (gameObject.transform.position.y < screenBottomRight.y) {
				rb2d.velocity = new Vector2 (rb2d.velocity.x, 0f);
				gameObject.transform.position = new Vector3 (gameObject.transform.position.x, screenBottomRight.y, gameObject.transform.position.z);
			}
			
			if (gameObject.transform.position.y > screenTopLeft.y) {
				rb2d.velocity = new Vector2 (rb2d.velocity.x, 0f);
				gameObject.transform.position = new Vector3 (gameObject.transform.position.x, screenTopLeft.y, gameObject.transform.position.z);
			}
		} else {
			// Runs every frame while input is disabled, keeping the beam still and the marker
			// centred.
			endAiming ();
		}
	}

	private void startAiming (Vector3 pos)
	{
		print (mousePositionObject.transform.position);
		// The anchor is the marker's world position, with z set to 0 to match the points built in
		// updateAiming.
		startAimPos = mousePositionObject.transform.position;
		startAimPos.z = 0f;
		direction = Vector3.zero;
		rb2d.velocity = Vector2.zero;
	}

	private void updateAiming (Vector3 pos)
	{
		Vector3 newPos = cam.ScreenToWorldPoint (pos);
		newPos.z = 0f;
		// Offsets under 0.3 units are a dead zone. Above 1.65 the offset is rescaled to length
		// 0.9. Velocity is twice the offset: a drag of (1,0) gives (2,0), while (3,0) becomes
		// (0.9,0) and gives (1.8,0).
		direction = (newPos - startAimPos);

		if (direction.magnitude > 0.3f) {

			if (direction.magnitude > 1.65f) {
				direction = direction * 0.9f / direction.magnitude;
				direction.z = -0.1f;
				mousePositionAimObject.transform.localPosition = direction;
			} else
				mousePositionAimObject.transform.position = new Vector3 (newPos.x, newPos.y, mousePositionAimObject.transform.position.z);

			rb2d.velocity = new Vector2 (direction.x, direction.y) * 2.0f;
		} else {
			rb2d.velocity = new Vector2 (0, 0);
			mousePositionAimObject.transform.position = new Vector3 (newPos.x, newPos.y, mousePositionAimObject.transform.position.z);
		}
	}

	private void endAiming ()
	{
		rb2d.velocity = Vector2.zero;
		mousePositionAimObject.transform.localPosition = Vector3.zero;
	}
}
