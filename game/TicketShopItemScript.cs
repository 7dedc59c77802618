/*
 * Holds references to a ticket item, its controller and its display elements. Start and Update are
 * empty, so it has no behaviour of its own.
 */
using TMPro;
using UnityEngine;

public class TicketShopItemScript : MonoBehaviour
{
	public TicketShopController Controller;
	public TicketShopItem Item;
	public TextMeshPro ItemNameText;
	public TextMeshPro ItemTicketGainText;
	public SpriteRenderer ItemImage;
	public GameObject ItemBuyButton;
	public TextMeshPro ItemCostText;
	public GameObject ItemTagImage;
	public TextMeshPro ItemTagText;

	void Start()
	{

	}

	void Update()
	{

	}
}
