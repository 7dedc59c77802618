// The game's own namespace, only named in using lines.
namespace Assets.scripts.Analytics
{
	internal static class Placeholder
	{
	}
}
