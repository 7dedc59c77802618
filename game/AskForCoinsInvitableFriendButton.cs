/*
 * Passes its click on to the linked invitable friend row.
 */
using UnityEngine;

public class AskForCoinsInvitableFriendButton : MonoBehaviour
{
	public AskForCoinsInvitableFriendItem Friend;

	private void Clicked()
	{
		Friend.Clicked();
	}
}
