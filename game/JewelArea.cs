/*
 * Holds one cell of the jewel grid and the jewel resting in it. Each frame, unless the controller
 * is switching, a spawner cell with no jewel creates one 1.5 units above itself, and a cell with a
 * settled jewel sends it down when the cell below is empty; both reset the controller's
 * timePassed, delaying its row check. A press selects the cell, holding the button drags the
 * JewelMousePoint marker, and when that marker enters a cell next to the selected one the
 * controller swaps their jewels.
 */
using UnityEngine;

public class JewelArea : MonoBehaviour
{
	[HideInInspector]
	public int xCoord;
	[HideInInspector]
	public int yCoord;
	public JewelController controller;

	[HideInInspector]
	public bool isSpawner;
	[HideInInspector]
	public bool isBottom;

	public GameObject jewelItemLink;
	public JewelItem jewelItem;

	public JewelArea areaBelow;

	[Range(1.0f, 2.0f)]
	public float itemScale = 1.0f;

	void Awake()
	{
		GameObject jewelHandler = GameObject.Find("JewelHandler");
		// Requires an object named JewelHandler with a JewelController in the scene.
		controller = jewelHandler.GetComponent<JewelController>();
	}

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		if(controller.isSwitching == true)
		{
			return;
		}
		if(jewelItem == null && isSpawner == true)
		{
			GameObject newJewelItem = Instantiate(jewelItemLink);
			Vector3 vect = this.transform.position;
			vect.y += 1.5f;
			newJewelItem.transform.position = vect;
			newJewelItem.transform.localScale = new Vector3(itemScale, itemScale, 1.0f);
			jewelItem = newJewelItem.GetComponent<JewelItem>();
			jewelItem.areaDestination = this;
			jewelItem.isFalling = true;
			// Resetting timePassed makes the controller wait another 0.5 seconds before checking
			// rows, so matches are judged after jewels settle.
			controller.timePassed = 0.0f;
			controller.isFalling = true;
		}
		if(jewelItem != null && jewelItem.isFalling == false && areaBelow != null)
		{
			if(areaBelow.jewelItem == null)
			{
				jewelItem.isFalling = true;
				jewelItem.areaDestination = areaBelow;
				controller.timePassed = 0.0f;
			}
		}
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			
			if(hit.collider != null)
			{
				if(hit.collider.transform == transform)
				{
					mouseDown();
				}
			}
		}
		else if(Input.GetMouseButton(0))
		{
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			
			if(hit.collider != null)
			{
				if(hit.collider.transform == transform)
				{
					mouseDrag();
				}
			}
		}
	}

	public void removeJewelItem()
	{
		if(jewelItem != null)
		{
			Destroy(jewelItem.gameObject);
		}
		jewelItem = null;
	}

	void OnTriggerStay2D(Collider2D otherObj)
	{
		if(otherObj.gameObject.tag == "JewelItems")
		{
		}
	}

	/// <summary>
	/// A jewel entering the trigger becomes this cell's jewel, which is how a falling jewel lands.
	/// </summary>
	void OnTriggerEnter2D(Collider2D otherObj)
	{
		if(otherObj.gameObject.tag == "JewelItems")
		{
			jewelItem = otherObj.gameObject.GetComponent<JewelItem>();
		}
		else if(otherObj.gameObject.tag == "MousePoint")
		{
			if(controller.isSwitching == false && controller.mayInteract == true)
			{
				if(controller.activeArea != null)
				{
					if(this.xCoord == controller.activeArea.xCoord && this.yCoord == controller.activeArea.yCoord)
					{
						
					}
					else if(Mathf.Abs(controller.activeArea.xCoord - xCoord) + Mathf.Abs(controller.activeArea.yCoord - yCoord) <= 1)
					{
						controller.activeAreaDragTo = this;
						controller.switchAreas(true);
					}
				}
			}
		}
	}

	void OnTriggerExit2D(Collider2D otherObj)
	{
		if(otherObj.gameObject.tag == "JewelItems")
		{
			// During a swap the reference is kept, because the exchange in switchAreas assigns
			// both cells itself.
			if(jewelItem != null)
			{
				if(jewelItem.isSwitching == false)
				{
					jewelItem = null;
				}
			}
		}
	}

	public void mouseDown()
	{
		// Selection is blocked while jewels fall or a swap is in progress.
		if(controller.mayInteract == true && controller.isFalling == false)
		{
			GameObject selectionBox = GameObject.Find("SelectionBox");
			selectionBox.transform.position = this.transform.position;
			controller.activeArea = this;
		}
	}

	public void mouseDrag()
	{
		if(controller.mayInteract == true && controller.isFalling == false)
		{
			// Reads the pointer position, which a touch also drives.
			Vector3 vect = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			GameObject jewelMousePoint = GameObject.Find("JewelMousePoint");
			jewelMousePoint.transform.position = vect;
		}
	}
}
