// A Facebook friend who can be invited (me/invitable_friends).
public class FacebookFriend
{
	public string Name { get; set; }
	public string InviteableId { get; set; }
	public string ImageUrl { get; set; }
	public bool ImageIsSilhouette { get; set; }
}
