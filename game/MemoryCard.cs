using UnityEngine;

//This script is attached to a game object, which represents a "card" (that is - one of two cards that represent one image in the memory game).
//The script  reveals every now and then, when two images does not match, it's supposed to act.

public class MemoryCard : MonoBehaviour 
{
  [HideInInspector]public GameObject cardBack;
  [HideInInspector]public string imageName;
  [HideInInspector]public MemoryController controller;
  private GameObject pairImage;
  
  [HideInInspector]public bool isActive = true;
  
  void Start ()
  {
    // The second child is assumed to be the pair overlay, and it starts hidden.
    pairImage = (gameObject.transform.GetChild(1)).gameObject;
    pairImage.SetActive(false); // hides the "parningsbild" which covers the card
  }
  
  public void SetVariables (MemoryController memoryController, string imageNameNew) 
  {
    controller = memoryController;
    imageName = imageNameNew;
  }

  public void MakePair()
  {
    pairImage.SetActive(true);
    // The overlay must have a child named "ParticleSystem" that has a ParticleSystem component.
    ParticleSystem creditParticles = pairImage.transform.Find("ParticleSystem").GetComponent<ParticleSystem>();
    creditParticles.Play();
  }
  
  public void MarkAsActive()
  {
    // Index 1 is the second SpriteRenderer in the hierarchy order, including this object itself.
    // Only that one is tinted.
    SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer>();
    for (int i=0; i < sr.Length; i++)
    {
        if (i == 1)
        {
            SpriteRenderer theSR = sr[i];
            // A light yellow tint marks the card as selected.
            theSR.GetComponent<Renderer>().material.color = new Color(1f, 1f, 0.5f, 1f);
        }
    }
    //check if image name is images name
    controller.checkImageName(imageName, cardBack, gameObject);
  }
  
  public void MarkAsInactive()
  {
    SpriteRenderer[] sr = gameObject.GetComponentsInChildren<SpriteRenderer>();
    for (int i=0; i < sr.Length; i++)
    {
        if (i == 1)
        {
            SpriteRenderer theSR = sr[i];
            theSR.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
        }
    }
    // The particles are stopped before the overlay is hidden, so no burst carries over to the next
    // pair.
    ParticleSystem creditParticles = pairImage.transform.Find("ParticleSystem").GetComponent<ParticleSystem>();
    creditParticles.Stop();
    
    pairImage.SetActive(false); // hides the "parningsbild" which covers the card
  }
}
