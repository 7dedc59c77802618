/*
 * Places this object beside another one, left or right, so their renderer bounds sit edge to edge
 * with marginSpace between; y follows the other object and z stays. Repositions every frame unless
 * setOnce is set, then only once.
 */
using UnityEngine;

public class AlignPositionScript : MonoBehaviour {
	public GameObject objectToAlignWith;
	public bool alignRight;
	public float marginSpace;
	public bool setOnce;

	float defaultX;
	float defaultY;
	bool setOnceDone;
	bool setY;

	// Use this for initialization
	void Start () {
	
		setPosition ();
	}
	
	// Update is called once per frame
	void Update () {

		if (!setOnceDone)
		{
			setPosition ();

			if(setOnce)
				setOnceDone = true;
		}
	}

	void setPosition(){

		Vector3 newPos = new Vector3(objectToAlignWith.transform.position.x, objectToAlignWith.transform.position.y, transform.position.z);
		newPos.z = transform.position.z;

		if (!alignRight) {
			// E.g. other at x 0 and 2 wide, this 1 wide, margin 0.5: left gives -2, right gives 2.
			newPos.x = newPos.x - objectToAlignWith.GetComponent<Renderer>().bounds.size.x / 2 - GetComponent<Renderer>().bounds.size.x / 2 - marginSpace;
		}
		else{
			newPos.x = newPos.x + objectToAlignWith.GetComponent<Renderer>().bounds.size.x / 2 + GetComponent<Renderer>().bounds.size.x / 2 + marginSpace;
		}

		transform.position = newPos;
	}
}
