/*
 * Maps a knob's local x between two edges onto a value from 0 to MaxValue, updating an optional
 * number label and a fill sprite scaled to the same fraction. The edges come from the background
 * sprite after a short delay, and SetValue waits for them before animating the knob.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using TMPro;

public class SliderScript : MonoBehaviour
{
	public long MaxValue;
	public TextMeshPro ValueText;
	
	public float LeftMost;
	public float RightMost;
	
	public bool UsesText = true;
	
	public SpriteRenderer BackgroundSprite;
	
	public GameObject ValueSprite;
	
	public SliderButtonScript SliderButton;
	
	public long SliderValue;
	
	private bool edgesSet;
	
	void Start ()
	{
		StartCoroutine (calcEdges ());
	}
	
	public long GetValue ()
	{
		return SliderValue;
	}
	
	/// <summary>
	/// newValue is a fraction from 0 to 1: with edges -2 and 2, 0.25 targets x = -1. Progress is
	/// reported each frame through NewPosition.
	/// </summary>
	public IEnumerator SetValue (float newValue, float time)
	{
		while (!edgesSet)
			yield return null;
		
		float intervalSize = RightMost - LeftMost;
		float positionX = LeftMost + (newValue * intervalSize);
		
		float elapsedTime = 0;
		Vector3 animationStartPos = SliderButton.transform.localPosition;
		Vector3 animationEndPos = new Vector3 (positionX, SliderButton.transform.localPosition.y, SliderButton.transform.localPosition.z);
		while (elapsedTime < time) {
			SliderButton.transform.localPosition = Vector3.Lerp (animationStartPos, animationEndPos, (elapsedTime / time));
			NewPosition (SliderButton.transform.localPosition.x);
			elapsedTime += Time.deltaTime;		
			yield return new WaitForEndOfFrame ();
		}
		
		// Snaps to the exact end, since the last loop step stops short of the full time.
		SliderButton.transform.localPosition = animationEndPos;
	}
	
	public void SetMaxValue (long maxValue)
	{
		this.MaxValue = maxValue;
		
		// The label starts at half the maximum, so 200 shows 100.
		ValueText.text = "" + (long)(MaxValue * 0.5f);
	}
	
	private IEnumerator calcEdges ()
	{
		yield return Yielders.Get (0.6f);
		
		// Bounds extents are in world units; dividing by the lossy scale turns the half width back
		// into local units around the sprite's x.
		LeftMost = BackgroundSprite.transform.localPosition.x - (BackgroundSprite.bounds.extents.x / BackgroundSprite.transform.lossyScale.x);
		RightMost = BackgroundSprite.transform.localPosition.x + (BackgroundSprite.bounds.extents.x / BackgroundSprite.transform.lossyScale.x);
		
		this.edgesSet = true;
	}

	public void NewPosition(float positionX) {
		float intervalSize = RightMost - LeftMost;
		float sliderPosition = positionX - LeftMost;
		
		// Edges -2 and 2, x = -1 and a MaxValue of 200 give 200 * (1 / 4) = 50, cast down to a
		// whole number.
		SliderValue = (long)(MaxValue * (sliderPosition / intervalSize));
		
		// With a MaxValue of 0 or less, the value is still stored but the label and fill are left
		// unchanged.
		if (MaxValue > 0) {
			if (UsesText) {
				ValueText.text = SliderValue + "";
			}

			ValueSprite.transform.localScale = new Vector3(sliderPosition / intervalSize, 1, 1);
		}
	}
}
