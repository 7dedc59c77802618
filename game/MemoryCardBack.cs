using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//This script is attached to a game object which represents a "backside of a card".
//If the backside card is clicked on, and so is the cards frontside card, the card will be seen,
//which is illustrated with the images fading away.

public class MemoryCardBack : MonoBehaviour 
{

	[HideInInspector]public MemoryController controller;
	public GameObject cardFront;
	private float alpha = 1f;
	[HideInInspector]public bool isClickable = true;
	
	void Update () 
	{
		if (Input.GetMouseButtonDown(0)) 
    {
      // Clicks are hit-tested against the orthographic camera from CameraHandler on the "Cameras"
      // object, not Camera.main.
      Camera cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
      Ray theRay = cam.ScreenPointToRay(Input.mousePosition); // ray goes form the main camera to the mouse position
      RaycastHit2D hit = Physics2D.GetRayIntersection(theRay, Mathf.Infinity); // Checks if the ray hits any object with a collider
      
      if (hit.collider != null) 
      {
        if (hit.collider.transform == transform)
          mouseDown();
      }
    }
  }
  
  public void SetMemoryCardFront (GameObject obj) 
  {
    cardFront = obj;
    MemoryCard cardFrontScript = cardFront.GetComponent<MemoryCard>();
    // The link goes both ways: the front keeps a reference to this back object.
    cardFrontScript.cardBack = base.gameObject;
  }
  
  //When clicked on, the back side of the card disappears, and if cardfront was activated, the frontside is also shown
  void mouseDown () 
  {
    if (!isClickable)
      return;
    
    // Clicks are ignored while the controller blocks input.
    if (!controller.mayClick)
      return;
    
    // The back locks on the first click and stays locked until FadeIn. This also applies when the
    // front is inactive.
    isClickable = false;
    
    MemoryCard cardFrontScript = cardFront.GetComponent<MemoryCard>(); // getting script of memory card
    
    if (cardFrontScript.isActive) 
    {
        cardFrontScript.MarkAsActive();
      
        //get AudioSource and play it:
        GetComponent<AudioSource>().pitch = Random.Range(0.9f, 1.1f);
        GetComponent<AudioSource>().Play();
        
        //opacity towards hidden:
        fadeOut();
    }
  }
  
  public void SetVariables (MemoryController memoryController) 
  {
    controller = memoryController;
  }
  
  //Starts fading out card lid
  void fadeOut()
  {
    StartCoroutine(startFadeOut());
  }

  //Fades out card lid
  IEnumerator startFadeOut()
  {
    while (true) 
    {
      yield return 0;

      SpriteRenderer sr = gameObject.GetComponentInChildren<SpriteRenderer>();
      // Alpha drops by 5.5 per second, so the fade takes about 0.18 s. The last frame can set a
      // slightly negative alpha before the stored value is clamped to 0.
      float newAlpha = alpha -= 5.5f * Time.deltaTime;
      sr.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, newAlpha);
   
      if (alpha <= 0)
      {
        alpha = 0;
        break;
      }
    }
  }
  
  //Show card again
  public void FadeIn () 
  {
    // This resets the alpha and makes the card clickable again. Any fade still running is not
    // stopped.
    SpriteRenderer sr = gameObject.GetComponentInChildren<SpriteRenderer>();
    sr.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
    alpha = 1f;
    isClickable = true;
  }
}
