/*
 * Forwards a click to the linked friend item's Clicked method.
 */
using UnityEngine;

public class AskForCoinsFriendButton : MonoBehaviour {
	public AskForCoinsFriendItem Friend;

	private void Clicked()
	{
		Friend.Clicked();
	}
}
