/*
 * Acts as a restart button that is drawn fully transparent and ignores clicks until show is
 * called. A click while it is shown restarts the game through the controller and hides the button
 * again.
 */
using UnityEngine;

public class YatzyRestart : MonoBehaviour {
    [HideInInspector] public bool isActive = false;

    void Start() {
        GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);	
    }

    void Update() {
        // Has someone touched the button?
        if (Input.GetMouseButtonDown(0)) {
            Camera cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D ray2D = Physics2D.GetRayIntersection(ray, float.PositiveInfinity);
            
            // If the user actually touches the button.
            if (ray2D.collider != null && ray2D.collider.transform == this.transform) {
                // 'Touch an object'
                mouseDown();
            }
        }
    }

    public void hide() {
        GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
        this.isActive = false;
    }

    public void show() {
        GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        this.isActive = true;
    }

    // The mouse or the finger touched the button
    private void mouseDown() {
        // Transparency does not stop the 2D raycast from hitting the button, so this flag keeps a
        // hidden button from acting.
        if (!this.isActive)
            return;
        GameObject go = GameObject.Find("YatzyHandler");
        YatzyController controller = go.GetComponent<YatzyController>();
        controller.restartGame();
        this.hide();
    }  
}
