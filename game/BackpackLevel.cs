/*
 * Plain data for one backpack level: its number, two XP point counts and a sprite.
 */
using UnityEngine;

public class BackpackLevel
{
	public int Number;
	public long XpPoints;
	public long PointsInLevel;
	public Sprite LevelSprite;
}
