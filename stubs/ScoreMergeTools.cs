// Stand-in for ScoreMergeTools: only the namespace, for `using ScoreMergeTools;` in src/. An empty namespace
// declaration emits nothing into the assembly, so another assembly cannot see it; one internal type is enough.
namespace ScoreMergeTools {
	internal static class NamespaceMarker { }
}
