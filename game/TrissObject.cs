/*
 * Data for one lottery square: reward kind, amount, image source and win flag.
 */
using UnityEngine;

public class TrissObject
{
	public TrissObjectTypes Type;
	public int Amount;
	public string Name;
	public Sprite ImageSprite;
	public string ImageUrl;
	public bool IsWinningSqure;

}
