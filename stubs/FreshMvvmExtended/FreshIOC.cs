// Stand-in for the navigation package's IoC entry point.
namespace FreshMvvmExtended
{
    /// <summary>
    /// Entry point to the application's IoC container.
    /// </summary>
    public static class FreshIOC
    {
        /// <summary>
        /// The container; the same object as <see cref="FreshTinyIOCBuiltIn.Current"/>.
        /// </summary>
        public static FreshTinyIOCBuiltIn Container => FreshTinyIOCBuiltIn.Current;
    }
}
