/*
 * Stores a friend and loads that friend's 250 by 250 Facebook profile picture into the attached
 * image.
 */
using UnityEngine;

public class GlobeLocationFriendScript : MonoBehaviour
{
	public AsyncImageScript Image;
	
	private GlobeLocationFriend friend;
	
	public void SetFriend(GlobeLocationFriend f)
	{
		friend = f;
		
		Image.LoadImage(FacebookMethods.GetPictureURL(f.FacebookId, 250, 250));
	}
}
