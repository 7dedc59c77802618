/*
 * Draws a slicing stroke while the pointer is pressed on this object. A press starts a new line
 * from the controller's Line prefab and plays the swish. Each drag step longer than 0.75 units on
 * either axis adds a vertex and a short-lived trigger collider. A stroke ends on release or once
 * it passes Controller.Line_MaxLineSegments vertices, and each line fades out and is destroyed.
 * The controller's maySlice gates all input, and isMouseDownOn records whether a stroke is active.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SliceBackground : MonoBehaviour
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

        // Past the limit the stroke is ended. Later drag frames come here again, but OnMouseUp
        // returns at once because isMouseDownOn is already cleared.
        if (LineVertexIndex > Controller.Line_MaxLineSegments)
        {
			OnMouseUp();
            return;
        }

		Vector3 point = getMouseTouchPos();

        // Small moves are ignored; a vertex is added only after a move of more than 0.75 on x or
        // y.
        if (Mathf.Abs(point.x - LastPoint.x) > 0.75 || Mathf.Abs(point.y - LastPoint.y) > 0.75)
        {
            ++LineVertexIndex;
            LineRenderer.SetVertexCount(LineVertexIndex + 1);
            LineRenderer.SetPosition(LineVertexIndex, point);

            // A 0.1-size trigger on the line object, centred on its position, which startLine set
            // to the stroke's first point; it is removed after 0.15 seconds.
            var coll = SliceLine.AddComponent<BoxCollider2D>();
            coll.isTrigger = true;
            coll.transform.position = LineRenderer.transform.position;
            coll.size = new Vector3(0.1f, 0.1f, 0.1f);
            StartCoroutine(removeBoxCollider(coll));
            
            // A fade coroutine starts for each new vertex as well as on release, so several can
            // run on the same line.
            StartCoroutine(fadeOutLine(SliceLine));

            LastPoint = point;
        }
    }

    private void OnMouseUp()
    {
		if (!Controller.isMouseDownOn)
			return;
		
		Controller.isMouseDownOn = false;
		StartCoroutine(fadeOutLine(SliceLine));
    }

    private Vector3 getMouseTouchPos()
    {
		// Reads touch 0, or the mouse when no touch is active.
		Vector3 mp = OrthographicCamera.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
        mp.z = 0;
        return mp;
    }

	private void startLine(Vector3 startPosition)
	{
		SliceLine = Instantiate(Controller.Line, startPosition, Quaternion.identity);
		LineRenderer = SliceLine.GetComponent<LineRenderer>();
        LineRenderer.SetVertexCount(1);

        LineVertexIndex = 0;
        LineRenderer.SetPosition(0, startPosition);

		LastPoint = startPosition;
	}

    private IEnumerator removeBoxCollider(BoxCollider2D bc)
    {
        yield return new WaitForSeconds(0.15f);

        DestroyImmediate(bc);
    }

    /// <summary>
    /// After 0.3 seconds, alpha drops by Line_FadeOutFactor every Line_FadeOutFactor seconds until
    /// it reaches 0 or below, and then the line is destroyed. With a factor of 0.05 and full alpha
    /// that is 20 steps, about one second. The do-while always runs at least one step.
    /// </summary>
    private IEnumerator fadeOutLine(GameObject go)
    {
        yield return new WaitForSeconds(0.3f);

        Renderer renderer = go.GetComponent<Renderer>();

        float alphaValue = 0.0f;
        
        do
        {
            Color color = renderer.material.color;
            alphaValue = color.a;
			alphaValue -= Controller.Line_FadeOutFactor;
            color.a = alphaValue;
            renderer.material.color = color;
			yield return new WaitForSeconds(Controller.Line_FadeOutFactor);
		}
		while (alphaValue > 0);

        DestroyImmediate(go);
    }
}
