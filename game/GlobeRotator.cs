/*
 * Turns one globe axis by mouse drag, checked in each physics step. A Y rotator turns left and
 * right and can add spin torque when released. An X rotator tilts up and down and can be clamped
 * to a range. Dragging stops while the globe is unloaded, a scripted turn runs, the location popup
 * is active, or any other popup is open.
 */
using UnityEngine;

public class GlobeRotator : MonoBehaviour
{
    public GlobeScript Globe;
    public GlobeZoomer Zoomer;
    public GlobeCityListScript GlobeCityList;
    public bool RotateX = false;
    public bool IsAnimating = false;
    public bool UsesMaxValues = false;
    public float MinRotation = 0f;
    public float MaxRotation = 0f;
    public bool IsRotating = false;
    public Rigidbody SpinnerRigidbody;

    private Camera orthographicCamera;
    private float sensitivityX;
    private float sensitivityY;

    private Vector3 mouseReference;
    private Vector3 mouseOffset;

    private Rigidbody r;
    void Start()
    {
        sensitivityX = 11f;
        sensitivityY = 11f;
        r = GetComponent<Rigidbody>();

        orthographicCamera = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();

    }

    void FixedUpdate()
    {
        if (GlobeScript.MONITOR)
        {
            return;
        }

        // On a Y rotator with a rigidbody, all but the Y angle is removed each step, so physics
        // spin stays about Y.
        if (!RotateX && r != null && !IsAnimating)
        {
            var rotQ = Quaternion.Euler(0, transform.localRotation.eulerAngles.y, 0);
            transform.localRotation = rotQ;
        }

        // Looks up the orthographic camera again if it was not available in `Start`.
        if (orthographicCamera == null)
        {
            orthographicCamera = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        }

        if (!Globe.Loaded || IsAnimating)
        {
            IsRotating = false;
            return;
        }

        if (GlobeLocationPopupScript.Instance != null)
        {
            if (GlobeLocationPopupScript.Instance.gameObject.activeInHierarchy)
            {
                IsRotating = false;
                return;
            }
        }

        if(PopupsManager.Instance != null)
        {
            if (PopupsManager.Instance.Popups.Count > 0)
            {
                IsRotating = false;
                return;

            }
        }

        if (!IsRotating)
        {
            if (Input.GetMouseButtonDown(0))
            {
                IsRotating = true;

                mouseReference = orthographicCamera.ScreenToWorldPoint(Input.mousePosition);
                if (!RotateX && r != null)
                {
                    r.angularVelocity = Vector3.zero;
                    if (SpinnerRigidbody != null)
                    {
                        SpinnerRigidbody.angularVelocity = Vector3.zero;
                    }
                }

                // A press on a city list item cancels the drag, so using the list does not spin
                // the globe.
                if (GlobeCityList.Shown)
                {
                    Ray ray = orthographicCamera.ScreenPointToRay(Input.mousePosition);
                    Vector2 pixel = new Vector2(ray.origin.x, ray.origin.y);
                    RaycastHit2D hit = Physics2D.Raycast(pixel, new Vector2(0f, 0f));
                    if (hit)
                    {
                        if (hit.transform.gameObject.GetComponent<GlobeCityListItem>() != null)
                        {
                            IsRotating = false;
                        }
                    }
                }
            }
        }
        else
        {
            if (Input.GetMouseButtonUp(0))
            {
                IsRotating = false;
                // `mouseReference` is refreshed every dragged step, so this offset is only the
                // last step's movement.
                mouseOffset = (orthographicCamera.ScreenToWorldPoint(Input.mousePosition)) - mouseReference;
                if (!RotateX && r != null)
                {

                    // Movement over one step is divided by the step time to give a fling torque;
                    // e.g. offset 0.01, sensitivity 11, zoom 2 and step 0.02 give -0.01*5.5/0.02 =
                    // -2.75.
                    float horAcceleration = -mouseOffset.x * (sensitivityY / Zoomer.CurrentZoom) / Time.fixedDeltaTime;


                    r.AddTorque(new Vector3(0f, horAcceleration, 0f));
                }
            }
        }

        // Two or more touches, a released button, or an open popup ends the drag.
        if (Input.touches.Length >= 2 || Input.GetMouseButton(0) == false || (PopupsManager.Instance != null && PopupsManager.Instance.Popups.Count > 0))
        {
            IsRotating = false;
        }

        if (IsRotating)
        {
            mouseOffset = (orthographicCamera.ScreenToWorldPoint(Input.mousePosition)) - mouseReference;
            Vector3 rotation = new Vector3();
            if (RotateX)
            {
                // Sensitivity is divided by zoom, so the same drag turns less when zoomed in; e.g.
                // 0.2 units at zoom 2 gives 1.1 degrees.
                rotation.x = mouseOffset.y * (sensitivityX / Zoomer.CurrentZoom);

            }
            else
            {
                rotation.y = -mouseOffset.x * (sensitivityY / Zoomer.CurrentZoom);

                if (SpinnerRigidbody != null)
                {
                    SpinnerRigidbody.AddTorque(new Vector3(0f, -mouseOffset.x * (sensitivityY / Zoomer.CurrentZoom), 0f));

                }
            }

            transform.Rotate(rotation);

            if (UsesMaxValues == true)
            {
                float eulerX = transform.localEulerAngles.x;
                // X is mapped into -180..180 before clamping, so 350 is read as -10.
                eulerX = (eulerX > 180) ? eulerX - 360 : eulerX;
                if (eulerX < MinRotation)
                {
                    Vector3 newE = transform.localEulerAngles;
                    newE.x = MinRotation;
                    transform.localEulerAngles = newE;
                }
                else if (eulerX > MaxRotation)
                {
                    Vector3 newE = transform.localEulerAngles;
                    newE.x = MaxRotation;
                    transform.localEulerAngles = newE;
                }
            }

            // Resets the reference so the next step applies only new movement.
            mouseReference = orthographicCamera.ScreenToWorldPoint(Input.mousePosition);
        }

    }
}
