// Stand-in for two namespaces of the card carousel package that the app imports but takes
// nothing from; each needs one type so the imports resolve.
namespace PanCardView.Behaviors
{
    /// <summary>
    /// Marks the namespace; holds nothing.
    /// </summary>
    public static class BehaviorsNamespaceMarker
    {
    }
}

namespace PanCardView.Extensions
{
    /// <summary>
    /// Marks the namespace; holds nothing.
    /// </summary>
    public static class ExtensionsNamespaceMarker
    {
    }
}
