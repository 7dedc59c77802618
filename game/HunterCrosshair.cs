/*
 * Moves a crosshair like a virtual joystick. Pressing sets an anchor shown by mousePositionObject,
 * and while held the rigidbody moves at 2.5 times the offset from that anchor. With touch, the
 * first finger steers and a second finger's tap fires; with a mouse, releasing the button stops
 * movement and fires. Each frame the position is clamped to the visible area measured at start. A
 * shot kills every live target under the crosshair and reports its hit factor to the controller.
 */
using UnityEngine;

public class HunterCrosshair : MonoBehaviour
{
	public HunterController Controller;

    public GameObject mousePositionObject;
    public Vector3 screenTopLeft;
    public Vector3 screenBottomRight;
    private Vector3 startAimPos;
    private Vector3 direction;
    private Camera cam;
    private Rigidbody2D rb2d;
    
    void Start ()
    {
        cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        rb2d = GetComponent<Rigidbody2D>();

        // Viewport (0,1) and (1,0) are the top-left and bottom-right corners. They are computed
        // once, so the clamp below holds only while the camera keeps its position and size.
        screenTopLeft = cam.ViewportToWorldPoint(new Vector3(0, 1));
        screenBottomRight = cam.ViewportToWorldPoint(new Vector3(1, 0));
    }
    
    void Update ()
    {
        if (cam == null)
        {
            cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        }
		// Touch takes priority, and the mouse branches run only when no finger is down. A
		// first-finger phase other than began, moved or stationary (ended or cancelled) stops
		// steering.
		if (Input.touches.Length > 0) {
			Touch tool = Input.touches[0];
			if (tool.phase == TouchPhase.Began) {
				startAiming(tool.position);
			} else if (tool.phase == TouchPhase.Moved || tool.phase == TouchPhase.Stationary) {
				updateAiming(tool.position);
			} else {
				endAiming();
			}
			
			if (Input.touches.Length > 1) {
				Touch shootTool = Input.touches[1];
				
				if(shootTool.phase == TouchPhase.Began) {
					shoot(gameObject.transform.position);
				}
			}
		}
        else if (Input.GetMouseButtonDown(0))
        {
            startAiming(Input.mousePosition);
        }
        
        else if (Input.GetMouseButton(0))
        {
            updateAiming(Input.mousePosition);
        }

		else if (Input.GetMouseButtonUp(0)) {
			endAiming();
			shoot(gameObject.transform.position);
		}
        
        // Clamping zeroes only the velocity along the crossed axis, so motion along the other axis
        // continues.
        if (gameObject.transform.position.x > screenBottomRight.x)
        {
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);
            gameObject.transform.position = new Vector3(screenBottomRight.x, gameObject.transform.position.y, gameObject.transform.position.z);
        }
        
        if (gameObject.transform.position.x < screenTopLeft.x)
        {
            rb2d.velocity = new Vector2(0, rb2d.velocity.y);
            gameObject.transform.position = new Vector3(screenTopLeft.x, gameObject.transform.position.y, gameObject.transform.position.z);
        }
        
        if (gameObject.transform.position.y < screenBottomRight.y)
        {
            rb2d.velocity = new Vector2(rb2d.velocity.x, 0);
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, screenBottomRight.y, gameObject.transform.position.z);
        }
        
        if (gameObject.transform.position.y > screenTopLeft.y)
        {
            rb2d.velocity = new Vector2(rb2d.velocity.x, 0);
            gameObject.transform.position = new Vector3(gameObject.transform.position.x, screenTopLeft.y, gameObject.transform.position.z);
        }
    }

    void startAiming (Vector3 pos)
    {
        startAimPos = cam.ScreenToWorldPoint(pos);

        direction = Vector3.zero;
        rb2d.velocity = Vector2.zero;
        mousePositionObject.transform.position = new Vector3(startAimPos.x, startAimPos.y, -0.2f);
        mousePositionObject.SetActive(true);
    }
    
    void updateAiming (Vector3 pos)
    {
        // Speed grows with drag distance: dragging 2 units right and 1 down from the anchor gives
        // a velocity of (5, -2.5).
        direction = cam.ScreenToWorldPoint(pos) - startAimPos;
        rb2d.velocity = new Vector2(direction.x, direction.y) * 2.5f;
    }
    
    void endAiming ()
    {
        rb2d.velocity = Vector2.zero;
        mousePositionObject.SetActive(false);
    }
    
    void shoot (Vector3 position)
    {
        // Converts the crosshair's world point to screen space and back into a ray, whose origin
        // gives the 2D point. A RaycastAll with zero direction returns every collider overlapping
        // that point.
        Ray ray = cam.ScreenPointToRay(cam.WorldToScreenPoint(position));
        Vector2 mousePosition = new Vector2(ray.origin.x, ray.origin.y);
        RaycastHit2D[] hits = Physics2D.RaycastAll(mousePosition, new Vector2(0, 0));
        foreach(RaycastHit2D hit in hits) {
            HunterAnimal animal = hit.transform.GetComponent<HunterAnimal>();
            // Dead targets are skipped, so a target can't pay twice. Several overlapping live
            // targets all pay from one shot.
            if(animal != null && !animal.Dead) {
                animal.Die();
                Controller.Hit(animal.HitFactor);
            }
        }
    }
}
