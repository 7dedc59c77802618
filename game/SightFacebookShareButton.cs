using UnityEngine;
using I2.Loc;

/// <summary>
/// Reacts to a click whose 2D ray hits this object's own collider.
/// </summary>
public class SightFacebookShareButton : MonoBehaviour {
	
	public bool isActive = true;

	void Awake () {
		
	}

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hitInfo = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			
			// If something was hit, the RaycastHit2D.collider will not be null.
			if (hitInfo.collider != null)
			{
				if (hitInfo.collider.transform == this.transform)
				{
					mouseDown ();
				}
			}
		}
	}

	void mouseDown () {
		if (isActive) {
			// Only logs the click; no share request is made here.
			print ("Facebook shared: " + UnityEngine.Random.Range (1,32));
		}
	}
}
