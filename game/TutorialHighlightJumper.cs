/*
 * Makes an object bob up and down with 2D physics until told to stop. Start records the local
 * position, ensures a Rigidbody2D with low gravity and an upward push, and gives gravity-free
 * bodies to any collider objects that lack one. Whenever the object falls back to its starting
 * height, Update pushes it up again. After StopJumping it instead removes the body, snaps back and
 * removes this component, so stopping takes effect only when the current jump lands.
 */
using UnityEngine;

public class TutorialHighlightJumper : MonoBehaviour {

    public Rigidbody2D rigidbody2d;
    public Vector3 originalPosition;
    bool shouldStop;

	// Use this for initialization
	void Start () {
        originalPosition = transform.localPosition;
        rigidbody2d = this.gameObject.GetComponent<Rigidbody2D>();
        if (rigidbody2d == null) {
            rigidbody2d = this.gameObject.AddComponent<Rigidbody2D>();
        }
        rigidbody2d.gravityScale = 0.2f;
        rigidbody2d.velocity = new Vector2(0, 0.8f);
        var colliders2d = this.gameObject.GetComponentsInChildren<Collider2D>();
        foreach (var c in colliders2d) {
            if (c.gameObject.GetComponent<Rigidbody2D>() == null) {
                var rb = c.gameObject.AddComponent<Rigidbody2D>();
                rb.gravityScale = 0;
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
	    if (transform.localPosition.y <= originalPosition.y) {
            if (shouldStop == false) {
                rigidbody2d.velocity = new Vector2(0, 0.8f);
            } else {
                Destroy(rigidbody2d);
                transform.localPosition = originalPosition;
                Destroy(this);
            }
        }
	}

    public void StopJumping() {
        shouldStop = true;
    }
}
