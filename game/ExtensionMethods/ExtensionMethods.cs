// The game's own namespace, only named in using lines.
namespace ExtensionMethods
{
	internal static class Placeholder
	{
	}
}
