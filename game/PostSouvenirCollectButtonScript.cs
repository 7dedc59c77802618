/// <summary>
/// Drives the results popup's collect button. On enable it disables its CircleCollider2D and fades
/// from 1 to 0.2 through AlphaScript. ActivateButton, called at the end of the popup's render,
/// fades it back to 1, enables the Animator and collider, and fires the "fakeClick" trigger.
/// </summary>
public class PostSouvenirCollectButtonScript : UnityEngine.MonoBehaviour
{
	public void OnEnable()
	{
		((UnityEngine.Behaviour)(object)((UnityEngine.Component)this).GetComponent<UnityEngine.CircleCollider2D>()).enabled = false;
		((UnityEngine.Component)this).GetComponent<AlphaScript>().Animate(1f, 0.2f, 0.4f);
	}

	public void ActivateButton()
	{
		((UnityEngine.Component)this).GetComponent<AlphaScript>().Animate(0.2f, 1f, 0.4f);
		((UnityEngine.Behaviour)(object)((UnityEngine.Component)this).GetComponent<UnityEngine.Animator>()).enabled = true;
		((UnityEngine.Behaviour)(object)((UnityEngine.Component)this).GetComponent<UnityEngine.CircleCollider2D>()).enabled = true;
		((UnityEngine.Component)this).GetComponent<UnityEngine.Animator>().SetTrigger("fakeClick");
	}
}
