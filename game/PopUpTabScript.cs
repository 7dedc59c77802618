using UnityEngine;

// Look of a popup tab: an active tab shows its active objects and can be tapped, an inactive one
// (e.g. a transport with no routes) is dimmed and shows its inactive objects.
public class PopUpTabScript : MonoBehaviour
{
	public GameObject[] ActiveObjects;
	public GameObject[] InactiveObjects;

	public void SetTabActive(bool active)
	{
		if (ActiveObjects != null)
		{
			foreach (GameObject go in ActiveObjects)
			{
				go.SetActive(active);
			}
		}
		if (InactiveObjects != null)
		{
			foreach (GameObject go in InactiveObjects)
			{
				go.SetActive(!active);
			}
		}

		Collider2D tabCollider = GetComponent<Collider2D>();
		if (tabCollider != null)
		{
			tabCollider.enabled = active;
		}

		// Only a dimmed tab is faded back, so an active tab's own content keeps its alpha
		AlphaScript alphaScript = GetComponent<AlphaScript>();
		if (!active)
		{
			if (alphaScript == null)
			{
				alphaScript = gameObject.AddComponent<AlphaScript>();
			}
			alphaScript.alpha = 0.4f;
		}
		else if (alphaScript != null && alphaScript.alpha != 1f)
		{
			alphaScript.alpha = 1f;
		}
	}
}
