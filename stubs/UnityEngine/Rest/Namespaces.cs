// Stand-in for the UnityEngine namespaces the game names only in using lines: a marker type makes each namespace exist.
namespace UnityEngine.EventSystems
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.Analytics
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.Profiling
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.Serialization
{
	internal static class NamespaceMarker
	{
	}
}

namespace UnityEngine.Purchasing.Security
{
	internal static class NamespaceMarker
	{
	}
}
