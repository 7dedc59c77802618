/*
 * Shows one lottery square. SetUpTrissObject copies a reward into it, the scratch holder marks it
 * finished through Ready, and ShowWinSquare plays the reveal for winning squares. The reveal
 * shifts the scratch layer one unit along z and fades in WinObject. After two seconds it flies the
 * reward image toward the world origin at three times scale.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TrissSquare : MonoBehaviour 
{
	public bool Finnished;
	public TrissObjectTypes Type;
	public AsyncImageScript Image;
	public TextMeshPro Amount;

	public GameObject WinObject;
	public GameObject WinParticleObject;

	public bool IsWinningSqure;

	public GameObject ScratchItemsContainer;

	public void Start ()
	{
		WinObject.SetActive (false);
		WinParticleObject.SetActive (false);
	}

	public void Ready ()
	{
		Finnished = true;
	}

	public void SetUpTrissObject (TrissObject currentTrissObject)
	{
		Type = currentTrissObject.Type;
		IsWinningSqure = currentTrissObject.IsWinningSqure;
		// Coins and tickets use a local sprite with an amount label such as 5x. Items load a
		// remote image, are centred, and get both axes set from the current x scale times 1.2;
		// their label is hidden.
		if (currentTrissObject.Type == TrissObjectTypes.COINS || currentTrissObject.Type == TrissObjectTypes.TICKETS)
		{
			Image.SetSprite(currentTrissObject.ImageSprite);
			Amount.text = currentTrissObject.Amount.ToString () + "x";
		}
		
		else if (currentTrissObject.Type == TrissObjectTypes.ITEM)
		{
			Image.LoadImage(currentTrissObject.ImageUrl);
			Image.transform.localPosition = new Vector3(0f, 0f, Image.transform.localPosition.z);
			Image.transform.localScale = new Vector3(Image.transform.localScale.x * 1.2f, Image.transform.localScale.x * 1.2f, 1f);	
			Amount.gameObject.SetActive(false);
		}
	}

	public void ShowWinSquare(bool hideAfterFirstAnimation)
	{
		WinObject.SetActive (true);
		Vector3 pos = ScratchItemsContainer.transform.position;
		pos.z = pos.z + 1;
		ScratchItemsContainer.transform.position = pos;
		WinObject.GetComponent<AlphaScript>().Animate(0f, 1f, 0.4f);
		StartCoroutine(animateWinSquare(hideAfterFirstAnimation));
	}

	IEnumerator animateWinSquare (bool hideAfterFirstAnimation)
	{
	    WaitForSeconds w = Yielders.Get(2f);
	    yield return w;

		LeanTween.move(Image.gameObject, new Vector3(0, 0, Image.gameObject.transform.position.z - 0.4f), 0.4f);
		LeanTween.scale(Image.gameObject, new Vector3(3, 3, 3), 0.4f).setEase(LeanTweenType.easeInSine);
		// Raising the sorting order draws the moving image above the neighbouring squares.
		Image.Image.sortingOrder++;

		// A square told not to hide shows particles for two seconds, then shrinks to nothing at
		// the origin. The others are hidden two seconds after growing.
		if(!hideAfterFirstAnimation)
		{
			w = Yielders.Get(0.4f);
			yield return w;

			WinParticleObject.SetActive (true);

			w = Yielders.Get(2f);
			yield return w;

			WinParticleObject.SetActive (false);

			Vector3 target = new Vector3(0,0,0);

			LeanTween.move(Image.gameObject, new Vector3(target.x, target.y, Image.gameObject.transform.position.z - 0.4f), 0.4f);
			LeanTween.scale(Image.gameObject, new Vector3(0, 0, 0), 0.4f).setEase(LeanTweenType.easeInSine);
		}
		else
		{
			w = Yielders.Get(2f);
			yield return w;
			Image.gameObject.SetActive (false);
		}
	}
}
