using UnityEngine;

// The "collect salary" button after a job: dimmed and untappable until the results are counted up.
public class PostJobCollectButton : MonoBehaviour
{
	void OnEnable()
	{
		GetComponent<Collider2D>().enabled = false;
		GetComponent<AlphaScript>().Animate(1f, 0.2f, 0.4f);
	}

	// Brightens the button, makes it tappable and plays its attention animation
	public void ActivateButton()
	{
		GetComponent<AlphaScript>().Animate(0.2f, 1f, 0.4f);
		GetComponent<Animator>().enabled = true;
		GetComponent<Collider2D>().enabled = true;
		GetComponent<Animator>().SetTrigger("fakeClick");
	}
}
