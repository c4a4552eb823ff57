// Stand-in for two namespaces of the popup-page package that the app imports without using a
// type from them: each holds one empty placeholder so the imports resolve.
namespace Rg.Plugins.Popup.Extensions
{
    /// <summary>
    /// Placeholder: nothing in the app uses this namespace's members.
    /// </summary>
    public static class PopupExtensionsPlaceholder
    {
    }
}

namespace Rg.Plugins.Popup.Popups
{
    /// <summary>
    /// Placeholder: nothing in the app uses this namespace's members.
    /// </summary>
    public static class PopupsPlaceholder
    {
    }
}
