// Stand-in for the navigation package's well-known names.
namespace FreshMvvmExtended
{
    /// <summary>
    /// Names shared by the navigation services.
    /// </summary>
    internal static class Constants
    {
        /// <summary>
        /// Name a view model pushes onto unless told otherwise.
        /// </summary>
        public const string DefaultNavigationServiceName = "DefaultNavigationServiceName";
    }
}
