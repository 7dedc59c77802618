/*
 * Lays out the question header bar for a required score. It chooses between the diploma and
 * souvenir award containers and picks one of ten header sprites from the score. It then places the
 * award along the bar and clones tick markers from a hidden template. SetDiploma separately sets
 * the gray and animated diploma sprites for a 1-based level.
 */
using UnityEngine;

public class QuestionHeaderBarSettings : MonoBehaviour
{
	public GameObject DiplomaAwardContainer;
	public QuestionGameAward DiplomaAwardObject;

	public GameObject SouvenirAwardContainer;
	public QuestionGameAward SouvenirAwardObject;

	public GameObject BarMarker;
	public float AwardLeftStartPosition;
	public float AwardPositionMaxLength;
	public float BarMarkerMargin;

	public GameObject x2Object;

	public Sprite[] HeaderSprites;

	public SpriteRenderer headerSpriteRenderer;

	public SpriteRenderer GrayDiplomaSprite;
	public SpriteRenderer AnimateDiplomaSprite;
	public Sprite[] GrayDiplomaSprites;
	public Sprite[] SuccessDiplomaSprites;

	/// <summary>
	/// level is 1-based, so level 1 uses index 0 of both arrays. The animated sprite shows the
	/// success art only when success is true.
	/// </summary>
	public void SetDiploma(int level, bool success)
	{
		GrayDiplomaSprite.sprite = GrayDiplomaSprites[level-1];
		AnimateDiplomaSprite.sprite = success ? SuccessDiplomaSprites[level - 1] : GrayDiplomaSprites[level - 1];
	}

	public void SetHeaderSettings(float requiredCorrectPercent, bool markers, bool souvenirJob = false, bool showX2 = true)
	{
		
		// Maps the fraction to tenths rounded up. For example, 0.65 becomes 6.5 and then 7, which
		// picks HeaderSprites[6] and places the award at 70% of AwardPositionMaxLength.
		float progress = Mathf.Ceil(requiredCorrectPercent*10f);

		if(souvenirJob)
		{
			SouvenirAwardContainer.gameObject.SetActive(true);
			DiplomaAwardContainer.gameObject.SetActive(false);
		}
		else
		{
			DiplomaAwardContainer.gameObject.SetActive(true);
			SouvenirAwardContainer.gameObject.SetActive(false);
			if (x2Object != null)
			{
				x2Object.SetActive(showX2);
			}
		}

		// Values below 1, or of 10 and above, share HeaderSprites[9], so the array needs ten
		// entries; values 1 to 9 map to index progress-1.
		if(progress<1 || progress >=10)
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[9];
		else if(progress == 1)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[0];
		}
		else if(progress == 2)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[1];
		}
		else if(progress == 3)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[2];
		}
		else if(progress == 4)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[3];
		}
		else if(progress == 5)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[4];
		}
		else if(progress == 6)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[5];
		}
		else if(progress == 7)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[6];
		}
		else if(progress == 8)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[7];
		}
		else if(progress == 9)
		{
			headerSpriteRenderer.GetComponent<SpriteRenderer>().sprite = HeaderSprites[8];
		}

		float leftPosition = AwardLeftStartPosition + (progress/10f) * AwardPositionMaxLength;
		// BarMarker is only a template. It is hidden and cloned for ticks 1 to 9, each offset
		// i*BarMarkerMargin from the template's x, skipping the tick where the award sits.
		BarMarker.SetActive(false);
		if(markers)
		{
			for(int i = 1; i<10 ;i++)
			{
				if(i == progress)
					continue;
				GameObject b = Instantiate(BarMarker);
				b.transform.parent = BarMarker.transform.parent;
				b.transform.localPosition = new Vector3(BarMarker.transform.localPosition.x + (i*BarMarkerMargin), BarMarker.transform.localPosition.y, BarMarker.transform.localPosition.z);
				b.transform.localScale = BarMarker.transform.localScale;
				b.SetActive(true);
			}	
		}
		// Both award objects are moved, so the position holds whichever container is active.
		DiplomaAwardObject.transform.localPosition = new Vector3(leftPosition, DiplomaAwardObject.transform.localPosition.y, DiplomaAwardObject.transform.localPosition.z);
		SouvenirAwardObject.transform.localPosition = new Vector3(leftPosition, SouvenirAwardObject.transform.localPosition.y, SouvenirAwardObject.transform.localPosition.z);
		return;
	}
}
