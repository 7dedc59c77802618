/*
 * Animates a payout label that fades in and grows, holds, fades out, then destroys its own object.
 */
using UnityEngine;
using System.Collections;

public class RouletteWinText : MonoBehaviour {

	private float alphaValue = 0f;
	private float fontSize = 50.0f;

	// Use this for initialization
	void Start () {
		TextMesh mesh = base.gameObject.GetComponent<TextMesh>();
		mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, this.alphaValue);
		mesh.fontSize = (int)this.fontSize;
		this.StartCoroutine(this.fadeIn());
	}

	private IEnumerator fadeIn()
	{
		TextMesh mesh = this.gameObject.GetComponent<TextMesh>();
		// Alpha rises 1.25 per second, so the fade-in takes about 0.8 s while the font grows 20
		// per second from 50 to about 66. After the hold, alpha falls 0.5 per second, so the
		// fade-out takes about 2 s.
		while (this.alphaValue <= 1)
		{
			this.alphaValue += Time.deltaTime * 1.25f;
			mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, this.alphaValue);

			this.fontSize += Time.deltaTime * 20.0f;
			mesh.fontSize = (int)Mathf.Floor(this.fontSize);
			yield return null;
		}

		yield return Yielders.Get(1.25f);

		while (this.alphaValue >= 0)
		{
			this.alphaValue -= Time.deltaTime * 0.5f;
			mesh.color = new Color(mesh.color.r, mesh.color.g, mesh.color.b, this.alphaValue);
			yield return null;
		}

		Destroy(gameObject);

		yield return null;
	}
	
	// Update is called once per frame
	void Update () {

	}
}
