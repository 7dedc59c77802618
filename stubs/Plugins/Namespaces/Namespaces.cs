// Stand-in for plug-ins the game names only in using lines: each namespace is declared and holds nothing usable.
namespace Holoville.HOTween
{
	internal static class NamespaceAnchor
	{
	}
}

namespace Holoville.HOTween.Core
{
	internal static class NamespaceAnchor
	{
	}
}

namespace Holoville.HOTween.Plugins
{
	internal static class NamespaceAnchor
	{
	}
}

namespace ArabicSupport
{
	internal static class NamespaceAnchor
	{
	}
}

namespace SmartLocalization
{
	internal static class NamespaceAnchor
	{
	}
}

namespace SWS
{
	internal static class NamespaceAnchor
	{
	}
}

namespace BestHTTP
{
	internal static class NamespaceAnchor
	{
	}
}

namespace SimpleJSON
{
	internal static class NamespaceAnchor
	{
	}
}

namespace MovementEffects
{
	internal static class NamespaceAnchor
	{
	}
}

namespace P31RestKit
{
	internal static class NamespaceAnchor
	{
	}
}

namespace ASPen.P31RestKit
{
	internal static class NamespaceAnchor
	{
	}
}

namespace PlayWay.P31RestKit
{
	internal static class NamespaceAnchor
	{
	}
}
