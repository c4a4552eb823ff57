// Stand-in for the registration options of the navigation package's IoC container.
namespace FreshMvvmExtended
{
    /// <summary>
    /// Lifetime choice for a registration just made.
    /// </summary>
    public interface IRegisterOptions
    {
        /// <summary>
        /// One instance, built on first resolve and returned on every later one.
        /// </summary>
        IRegisterOptions AsSingleton();

        /// <summary>
        /// A new instance on every resolve.
        /// </summary>
        IRegisterOptions AsMultiInstance();
    }
}
