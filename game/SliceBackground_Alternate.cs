/*
 * Uses the same press-and-drag slicing input as SliceBackground. Here, though, each drag step
 * longer than 0.75 units spawns its own two-point line from the previous point to the current one,
 * with a trigger collider. Both the collider and the line are destroyed after 0.1 seconds. Strokes
 * have no vertex limit, and the swish replays on fast moves.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SliceBackground_Alternate : MonoBehaviour
{
    private Camera OrthographicCamera;
    private GameObject SliceLine;
	private SliceController Controller;
	private LineRenderer LineRenderer;

	private int LineVertexIndex;
    private Vector3 LastPoint;

    void Start()
    {
		GameObject handler = GameObject.Find("SliceHandler");
		Controller = handler.GetComponent<SliceController>();
        OrthographicCamera = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
    }

    private void OnMouseDown()
    {
		if (!Controller.maySlice)
			return;
		
		Controller.isMouseDownOn = true;

		Vector3 point = getMouseTouchPos();

        startLine(point);
		Controller.soundSwish.Play();
	}

    private void OnMouseDrag()
    {
        if (!Controller.maySlice)
            return;

		Vector3 point = getMouseTouchPos();

        float xDiff = Mathf.Abs(point.x - LastPoint.x);
        float yDiff = Mathf.Abs(point.y - LastPoint.y);

        if (xDiff > 0.75 || yDiff > 0.75)
        {
            // Starts a new line at the previous point, so each segment is a separate object with
            // only vertices 0 and 1.
            startLine(LastPoint);

            ++LineVertexIndex;
            LineRenderer.SetVertexCount(LineVertexIndex + 1);
            LineRenderer.SetPosition(LineVertexIndex, point);

            var coll = SliceLine.AddComponent<BoxCollider2D>();
            coll.isTrigger = true;
            coll.transform.position = LineRenderer.transform.position;
            coll.size = new Vector3(0.1f, 0.1f, 0.1f);
            StartCoroutine(removeBoxCollider(coll));

            StartCoroutine(fadeOutLine(SliceLine));

            LastPoint = point;

            // Steps longer than 1.0 on either axis replay the swish unless it is still playing.
            if (xDiff > 1.0 || yDiff > 1.0)
            {
                if (!Controller.soundSwish.isPlaying)
                    Controller.soundSwish.Play();
            }
        }
	}

    private void OnMouseUp()
    {
        if (!Controller.isMouseDownOn)
			return;
		
		// Release only clears the active flag; the segments remove themselves on their own timers.
		Controller.isMouseDownOn = false;
    }

    private Vector3 getMouseTouchPos()
	{
		Vector3 mp = OrthographicCamera.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
		mp.z = 0;
		return mp;
	}

	private void startLine(Vector3 startPosition) {
        SliceLine = Instantiate(Controller.Line, startPosition, Quaternion.identity);

		LineRenderer = SliceLine.GetComponent<LineRenderer>();
        LineRenderer.SetVertexCount(1);

        LineVertexIndex = 0;
        LineRenderer.SetPosition(0, startPosition);

		LastPoint = startPosition;
	}

    private IEnumerator removeBoxCollider(BoxCollider2D bc)
    {
        yield return new WaitForSeconds(0.1f);
        DestroyImmediate(bc);
    }

    /// <summary>
    /// Destroys the line after 0.1 seconds without fading.
    /// </summary>
    private IEnumerator fadeOutLine(GameObject go)
    {
        yield return new WaitForSeconds(0.1f);
        DestroyImmediate(go);
    }
}
