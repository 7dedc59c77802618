// The game's own namespace, only named in using lines.
namespace Security
{
	internal static class Placeholder
	{
	}
}
