// Stand-in for the navigation package's view-model-to-page name mapping contract.
using System;

namespace FreshMvvmExtended
{
    /// <summary>
    /// Maps a view model type to the assembly-qualified name of its page type.
    /// </summary>
    public interface IFreshViewModelMapper
    {
        /// <summary>
        /// The assembly-qualified name of the page type for <paramref name="pageModelType"/>.
        /// </summary>
        string GetPageTypeName(Type pageModelType);
    }
}
