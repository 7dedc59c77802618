/*
 * Places an object at a viewport point of a camera by converting viewport coordinates into world
 * coordinates at the object's own depth. It then shifts the object by half its renderer bounds, so
 * an edge rather than the centre sits on that point. Start picks a camera when none is assigned
 * and positions the object once. Update repositions it only when SetInUpdate is set and the
 * computed point has moved. A GameObject given as PositionedCallback is sent a Positioned message
 * after each placement.
 */
using UnityEngine;

public class PositionScript : MonoBehaviour
{
    public bool SetInUpdate;
    public bool setY = true;
    public bool setX = true;

    public bool useOrthographicCamera = true;

    public bool alignRight;
    public bool alignCenterX;
    public bool alignBottom;

    public Camera chosenCamera;

    //Viewport coordinates from 0 - 1
    public float topPos;  
    public float leftPos;

    public GameObject PositionedCallback;

    float defaultX;
    private Vector3 lastPosition;

    // Use this for initialization
    void Start()
    {
        if (chosenCamera == null)
        {
            if (useOrthographicCamera)
            {
                chosenCamera = CameraHandler.Instance(gameObject).GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
            }
            else
            {
                chosenCamera = CameraHandler.Instance(gameObject).GetComponent<CameraHandler>().PerspectiveCamera.GetComponent<Camera>();
            }
        }
        setPosition();
    }

    public void Update()
    {
        if (SetInUpdate)
        {
            // The z distance from the camera to the object makes ViewportToWorldPoint return a
            // point at the object's depth.
            float distance = transform.position.z - chosenCamera.transform.position.z;
            Vector3 worldCoords = chosenCamera.ViewportToWorldPoint(new Vector3(leftPos, topPos, distance));
            if (worldCoords != lastPosition)
            {
                setPosition();
            }
        }
    }

    private void setPosition()
    {
        float distance = transform.position.z - chosenCamera.transform.position.z;
        Vector3 worldCoords = chosenCamera.ViewportToWorldPoint(new Vector3(leftPos, topPos, distance));
        // This is stored before the alignment offsets are added, so Update compares it against its
        // own unshifted point and does not reposition every frame.
        lastPosition = worldCoords;
        if (setX)
        {
            if (alignRight)
            {
                // Example: with a width of 2 and a point at x 10, the centre lands at 9, so the
                // right edge sits on the point.
                worldCoords.x -= GetComponent<Renderer>().bounds.size.x / 2;
            }
            else if (!alignCenterX)
            {
                worldCoords.x += GetComponent<Renderer>().bounds.size.x / 2;
            }
        }
        else
        {
            worldCoords.x = transform.position.x;
        }
        if (setY)
        {
            if (alignBottom)
            {
                worldCoords.y += GetComponent<Renderer>().bounds.size.y / 2;
            }
            else
            {
                // Without alignBottom, the top edge sits on the point.
                worldCoords.y -= GetComponent<Renderer>().bounds.size.y / 2;
            }
        }
        else
        {
            worldCoords.y = transform.position.y;
        }

        transform.position = worldCoords;
        if (PositionedCallback != null)
        {
            PositionedCallback.SendMessage("Positioned");
        }
    }
}
