/*
 * Acts as a restart button: a left click whose 2D ray hits this object, while it is active, hides
 * it by zeroing its alpha, calls StartGame on the ItemHandler's ItemController and deactivates it
 * until activate() makes it opaque and clickable again.
 */
using UnityEngine;

public class ItemRestart : MonoBehaviour
{
	public bool isActive = true;

	// Use this for initialization
	void Start ()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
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
	}

	public void activate()
	{
		isActive = true;
		this.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
	}
	
	void mouseDown()
	{
		if(isActive)
		{
			this.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 0f);
			GameObject itemHandler = GameObject.Find("ItemHandler");
			ItemController ih = itemHandler.GetComponent<ItemController>();
			ih.StartGame();
			isActive = false;
		}
	}
}
