using UnityEngine;

public class SetWorldScale : MonoBehaviour {

    public float ScaleToSet;

	// Use this for initialization
	void Start () {
        // The parent's x scale is used for all three axes.
        transform.localScale = new Vector3(ScaleToSet / transform.parent.lossyScale.x, ScaleToSet / transform.parent.lossyScale.x, ScaleToSet / transform.parent.lossyScale.x);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
