/*
 * Highlight overlay loaded from a resource prefab, placed at a fixed depth and kept over
 * FollowObject plus Offset. Show only creates and positions it; the caller sets FollowObject,
 * Offset and BlockOthers before Start fades it in. Hide fades it out and destroys it after 0.3 s.
 */
using UnityEngine;
using System.Collections;

public class TutorialHighlightOverlay : MonoBehaviour {
    
    public AlphaScript Alpha;
    public GameObject Mask;

    public GameObject FollowObject;
    public Vector3 Offset = Vector3.zero;
    public bool BlockOthers;

    public static TutorialHighlightOverlay Show(Vector3 worldPos) {
        GameObject go = (GameObject)Instantiate(Resources.Load<GameObject>("GlobalResources/Tutorial/HighlightObject"));
        // Depth is fixed at -9.5; the follow methods keep this z and copy only x and y from the
        // followed object.
        worldPos.z = -9.5f;
        go.transform.position = worldPos;
        return go.GetComponent<TutorialHighlightOverlay>();
    }

    void Update() {
        // The same follow runs in Update, LateUpdate and FixedUpdate, so the position is refreshed
        // at each of these points, including after physics steps.
        this.transform.position = new Vector3(this.FollowObject.transform.position.x, this.FollowObject.transform.position.y, this.transform.position.z) + Offset;
    }

    void LateUpdate() {
        this.transform.position = new Vector3(this.FollowObject.transform.position.x, this.FollowObject.transform.position.y, this.transform.position.z) + Offset;
    }

    void FixedUpdate() {
        this.transform.position = new Vector3(this.FollowObject.transform.position.x, this.FollowObject.transform.position.y, this.transform.position.z) + Offset;
    }

    void Start() {
        Alpha.Animate(0, 1, .5f);
        Mask.SetActive(true);
        if (this.BlockOthers == false) {
            // When not blocking, the circle collider is removed, so the overlay no longer catches
            // clicks.
            Destroy(GetComponent<CircleCollider2D>());
        }
    }

    public void Hide() {
        Debug.Log("Hide highlight");

        // The fade is skipped when the overlay is inactive, since a coroutine cannot be started on
        // an inactive object.
        if (gameObject != null && gameObject.activeInHierarchy) {
            Alpha.Animate(1, 0, .2f);
            StartCoroutine(doDestroy());
        }
    }

    IEnumerator doDestroy() {
        yield return Yielders.Get(.3f);
        Destroy(gameObject);
    }

    void Clicked() {
        if (this.FollowObject != null) {
            // Sends TutorialClicked to every component on the followed object and its children.
            this.FollowObject.BroadcastMessage("TutorialClicked");
        }
    }
}
