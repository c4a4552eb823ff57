/*
 * Maps a view model type to its page type name by text replacement; for example,
 * CustomerApp.ViewModels.LoginViewModel becomes CustomerApp.Pages.LoginPage, with the assembly
 * part kept.
 */
using System;
using FreshMvvmExtended;

namespace CustomerApp.Helpers
{
    public class CustomViewModelMapper : IFreshViewModelMapper
    {
        public string GetPageTypeName(Type pageModelType)
        {
            if (pageModelType == null) return null;
            return pageModelType.AssemblyQualifiedName
                                ?.Replace(".ViewModels.", ".Pages.")
                                .Replace("ViewModel", "Page");
        }
    }
}
