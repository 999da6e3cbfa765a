// Stand-in for Prime31's P31RestKit namespace: six game scripts import it but use none of its types,
// so it only needs to exist.
namespace P31RestKit
{
	internal static class NamespaceMarker
	{
	}
}
