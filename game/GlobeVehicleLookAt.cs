/*
 * Moves a vehicle over the globe in one of two modes, keeping it on a sphere around the origin and
 * steering it toward a target each frame. StartFlightObjectAnimation drives a timed sine arc that
 * changes height and scale, while the caller moves the object. AnimatePath instead makes each
 * waypoint a trigger and pushes the Rigidbody forward; OnTriggerEnter then advances currentTarget,
 * and reduceSize shrinks and stops the vehicle before invoking the callback. The moving and
 * reducing flags, currentTarget and the saved camera pose are shared across these coroutines and
 * callbacks. AnimatePath must run before any trigger, because OnTriggerEnter reads path.
 */
using Jacovone;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class GlobeVehicleLookAt : MonoBehaviour
{
	public GlobeScript Globe;
    public PathMagic CameraPath;
    public Transform LookAt; // Rotate the vehicle on the y axis according to this transform
	public bool AlignBottom; // Align the bottom ot the vehicle
    public Vector3 MinScale;
    public Vector3 MoveScale;
    public MeshRenderer[] MeshRenderers;
    private bool moving;
    private float totalDistance;
    private float heightDiff;
    private Vector3 originalPcPosition;
    private Vector3 originalPcRotation;
    private Action callbackDone;
    private float nextDistance;
    private float maxVelocity;
    private GameObject currentTarget;
    private GameObject[] path;
    private bool reducing;

    /// <summary>
    /// Signed angle in degrees from v1 to v2, positive when their cross product points along n; for
    /// example v1 = x, v2 = y and n = z gives atan2(1, 0) = 90.
    /// </summary>
    private static float AngleSigned(Vector3 v1, Vector3 v2, Vector3 n)
    {
        return Mathf.Atan2(
            Vector3.Dot(n, Vector3.Cross(v1, v2)),
            Vector3.Dot(v1, v2)) * Mathf.Rad2Deg;
    }

    protected void Update()
	{
        if (LookAt != null)
        {
            Vector3 dirvec = (LookAt.position - transform.position).normalized;
            Vector3 localvec = transform.forward.normalized;

            // Turning around the radial axis by angle * deltaTime closes only part of the gap each
            // frame; at 60 fps a 90 degree gap turns by 1.5 degrees, so the heading eases toward
            // the target instead of snapping.
            float angle = AngleSigned(localvec, dirvec, transform.position - Vector3.zero);
            transform.RotateAround(Vector3.zero, transform.position - Vector3.zero, angle * Time.deltaTime);
        }
        else
        {
            transform.LookAt(
                transform.forward,
                transform.position - Vector3.zero
            );
        }
        
        if (AlignBottom)
        {
            float angle = AngleSigned((transform.position - Vector3.zero).normalized, transform.up.normalized, Vector3.Cross((transform.position - Vector3.zero).normalized, transform.up.normalized));
            // Looking at the globe centre with forward as up, then pitching -90 degrees, leaves
            // local up pointing away from the centre so the bottom faces the surface.
            transform.LookAt(Globe.transform.position, transform.forward);
            transform.Rotate(-90 * 1, 0, 0, Space.Self);
        }

        if (moving)
        {
            // Keeps the current speed but redirects it along the new forward, so physics motion
            // follows the steering above.
            GetComponent<Rigidbody>().velocity = transform.TransformDirection(Vector3.forward) * GetComponent<Rigidbody>().velocity.magnitude;
        }

        // Re-projects the local position onto radius GlobeSize + heightDiff; with GlobeSize 5 and
        // heightDiff 0.1 the vehicle sits 5.1 from the centre. Only the flight animation changes
        // heightDiff.
        Vector3 normalized = transform.localPosition.normalized;
        normalized.Scale(new Vector3(Globe.GlobeSize + heightDiff, Globe.GlobeSize + heightDiff, Globe.GlobeSize + heightDiff));
        transform.localPosition = normalized;

        // The camera path follows the vehicle, oriented with its up away from the globe.
        if (CameraPath != null)
        {
            CameraPath.transform.position = transform.position;
            CameraPath.transform.LookAt(Vector3.zero);
            CameraPath.transform.Rotate(90 * -1, 0, 0, Space.Self);
        }
    }

    /// <summary>
    /// The camera pose is saved here so flightObjectAnimation can tween it back when the flight
    /// ends.
    /// </summary>
    public void StartFlightObjectAnimation(float time)
    {   
        transform.localScale = MoveScale;
        var pc = CameraHandler.Instance(gameObject).PerspectiveCamera;
        originalPcPosition = pc.transform.localPosition;
        originalPcRotation = pc.transform.localRotation.eulerAngles;
        StartCoroutine(flightObjectAnimation(time));
        if (CameraPath != null)
        {
            CameraPath.GlobalLookAt = gameObject.transform;
            CameraPath.Target = pc.transform;
            CameraPath.gameObject.SetActive(true);
            CameraPath.Play();
        }
    }

    /// <summary>
    /// fracComplete goes from 0 to 1 over time seconds, and its sine rises to 1 at the halfway
    /// point and falls back to 0. At the midpoint, height is at its 0.1 peak and scale is at
    /// MoveScale.
    /// </summary>
    private IEnumerator flightObjectAnimation(float time)
    {
        float startTime = Time.time;
        float maxHeightDiff = 0.1f;

        while (Time.time < startTime + time)
        {
            float fracComplete = (Time.time - startTime) / time;
            float currentFactor = Mathf.Sin(fracComplete * Mathf.PI);

            heightDiff = Mathf.Lerp(0, maxHeightDiff, currentFactor);
            transform.localScale = Vector3.Lerp(MinScale, MoveScale, currentFactor);

            yield return null;
        }

        if (CameraPath != null)
        {
            CameraPath.Target = null;
            CameraPath.Stop();
        }

        // After the arc, the vehicle shrinks to nothing in 0.5 s and the camera returns over 1 s.
        LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEase(LeanTweenType.easeInOutSine);
        var pc = CameraHandler.Instance(gameObject).PerspectiveCamera;
        LeanTween.moveLocal(pc, originalPcPosition, 1).setEase(LeanTweenType.easeInOutSine);
        LeanTween.rotateLocal(pc, originalPcRotation, 1).setEase(LeanTweenType.easeInOutSine);
    }

    /// <summary>
    /// path needs at least two entries because path[1] is the first target. Each waypoint gets a
    /// trigger collider and a TravelIndex equal to its position.
    /// </summary>
    public void AnimatePath(GameObject[] path, Action callbackDone = null)
    {
        this.callbackDone = callbackDone;
        transform.localScale = MinScale;        

        this.path = path;
        int i = 0;
        foreach(var pa in path)
        {
            var splineCol = pa.AddComponent<SphereCollider>();
            splineCol.isTrigger = true;
            pa.GetComponent<TransportationPoint>().TravelIndex = i;
            i++;
        }
        totalDistance = path.LastOrDefault().GetComponent<TransportationPoint>().distance;
        // Speed scales with route length, clamped to [0, 1]: a last distance of 12 gives 0.6, and
        // 30 gives 1.
        maxVelocity = Mathf.Clamp(totalDistance / 20, 0, 1);

        currentTarget = path[1];
        transform.LookAt(currentTarget.transform, transform.position - Vector3.zero);

        LookAt = currentTarget.transform;

        StartCoroutine(animatePath());

        // With a two-point path, the first target is already the last one, so shrinking starts at
        // once.
        if (currentTarget != null && currentTarget == path.LastOrDefault())
        {
            transform.localScale = MoveScale / 1.5f;
            StartCoroutine(reduceSize());
        }
    }

    /// <summary>
    /// Reaching the last waypoint before shrinking has begun ends the trip directly. Touching any
    /// point at or past the current target's index moves the target to the next index, so skipped
    /// points do not stall the vehicle.
    /// </summary>
    protected void OnTriggerEnter(Collider other)
    {
        var tp = other.gameObject.GetComponent<TransportationPoint>();
        if (other.gameObject == path.LastOrDefault() && !reducing)
        {
            if (callbackDone != null)
            {
                callbackDone();
            }
            return;
        }
        else if (tp != null && currentTarget != null && tp.TravelIndex >= currentTarget.GetComponent<TransportationPoint>().TravelIndex)
        {
            currentTarget = path.FirstOrDefault(x => x.GetComponent<TransportationPoint>().TravelIndex == tp.TravelIndex + 1);
            
            if (currentTarget != null)
            {
                nextDistance = currentTarget.GetComponent<TransportationPoint>().distance - nextDistance;
                LookAt = currentTarget.transform;
            }
        }        

        // reduceSize returns at once if it is already running, so repeated triggers are harmless.
        if (currentTarget == null || currentTarget == path.LastOrDefault())
        {
            StartCoroutine(reduceSize());
        }
    }

    /// <summary>
    /// Waits until animatePath sets moving. The shrink time is the arc distance to the target
    /// divided by maxVelocity: radius 5 and 36 degrees give 3.14, which at a speed of 0.5 takes
    /// about 6.3 s.
    /// </summary>
    private IEnumerator reduceSize()
    {
        if (reducing)
        {
            yield break;
        }

        reducing = true;
        while (!moving)
        {
            yield return null;
        }

        Vector3 fromPosition = transform.position - Vector3.zero;
        Vector3 toPosition = currentTarget.transform.position - Vector3.zero;

        float angleFromCenter = Vector3.Angle(fromPosition, toPosition);
        float distance = 2 * Mathf.PI * fromPosition.magnitude * (angleFromCenter / 360.0f);

        float velocity = GetComponent<Rigidbody>().velocity.magnitude;
        var time = distance / maxVelocity;
        LeanTween.scale(gameObject, MinScale, time).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
        {
            LeanTween.scale(
                gameObject,
                Vector3.zero,
                0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    moving = false;
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                    // Zeroing velocity and snapping to the target leaves the vehicle exactly at
                    // the destination.
                    transform.position = toPosition;
                });

            var pc = CameraHandler.Instance(gameObject).PerspectiveCamera;
            if (CameraPath != null)
            {
                CameraPath.Target = null;
                CameraPath.Stop();
            }
            else
            {
                // Without a camera path, the camera was parented to the vehicle in animatePath; it
                // is handed back to the handler here.
                pc.transform.parent = CameraHandler.Instance(gameObject).transform;
            }
            LeanTween.moveLocal(pc, originalPcPosition, 1).setEase(LeanTweenType.easeInOutSine);
            LeanTween.rotateLocal(pc, originalPcRotation, 1).setEase(LeanTweenType.easeInOutSine);

            if (callbackDone != null)
            {
                callbackDone();
            }
        });
    }

    /// <summary>
    /// Sets up either the camera path or a chase-camera offset. After 2 s it marks the vehicle as
    /// moving, grows it over 10 s unless it is already shrinking, and ramps speed from 0 to
    /// maxVelocity over 5 s.
    /// </summary>
    private IEnumerator animatePath()
    {
        var pc = CameraHandler.Instance(gameObject).PerspectiveCamera;
        originalPcPosition = pc.transform.localPosition;
        originalPcRotation = pc.transform.localRotation.eulerAngles;

        if (CameraPath != null)
        {
            CameraPath.GlobalLookAt = gameObject.transform;
            CameraPath.Target = pc.transform;
            CameraPath.gameObject.SetActive(true);
            CameraPath.Play();
        }
        else
        {
            pc.transform.parent = transform;
            LeanTween.moveLocal(pc, new Vector3(0, 1.87f, -2.14f), 3).setEase(LeanTweenType.easeInOutSine);
            LeanTween.rotateLocal(pc, new Vector3(35, 0, 0), 3).setEase(LeanTweenType.linear);
        }

        yield return Yielders.Get(2);
        moving = true;

        if (!reducing)
        {
            LeanTween.scale(gameObject, MoveScale, 10).setEase(LeanTweenType.easeInOutSine);
        }
        
        LeanTween.value(gameObject, 0, maxVelocity, 5)
                .setEase(LeanTweenType.easeInOutSine)
                .setOnUpdate((float val) =>
                {
                    GetComponent<Rigidbody>().velocity = transform.TransformDirection(Vector3.forward) * val;
                });
    }

}
