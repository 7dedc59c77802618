/*
 * Plain data for a bag: id, name, size, coin price and sprite, all set by the one constructor.
 */
using UnityEngine;

public class Bag {
	public long Id;
	public string Name;
	public int Size;
	public int CoinsPrice;
	public Sprite BagSprite;

	public Bag(long id, string name, int size, int coinsPrice, Sprite bagSprite) {
		Id = id;
		Name = name;
		Size = size;
		CoinsPrice = coinsPrice;
		BagSprite = bagSprite;
	}
}
