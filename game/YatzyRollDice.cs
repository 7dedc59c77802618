using UnityEngine;

/// <summary>
/// Roll button that passes taps to the controller's rollDice.
/// </summary>
public class YatzyRollDice : MonoBehaviour {

    void Start() {
        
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

    // The mouse or the finger touched the button
    private void mouseDown() {
        GameObject go = GameObject.Find("YatzyHandler");
        YatzyController controller = go.GetComponent<YatzyController>();
        // rollDice itself refuses a fourth roll or a roll with all dice kept and plays the error
        // sound.
        if (controller.mayRoll)
            controller.rollDice();
    }
}
