// Kind of free-coins button in the shop.
public enum FreeButtonType
{
	Offerwall,
	Video
}
