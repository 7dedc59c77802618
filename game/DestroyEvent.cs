using UnityEngine;

public class DestroyEvent : MonoBehaviour {

	/// <summary>
	/// Intended as an animation event target so an animation can remove its own object.
	/// </summary>
	public void Destroy () {
		Destroy(gameObject);
	}
}
