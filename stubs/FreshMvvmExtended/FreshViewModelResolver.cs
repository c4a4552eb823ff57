// Stand-in for the navigation package's view-model-first page resolver.
using System;
using Xamarin.Forms;

namespace FreshMvvmExtended
{
    /// <summary>
    /// Builds the page of a view model (the page type comes from <see cref="ViewModelMapper"/>),
    /// both taken from the container, and binds them together.
    /// </summary>
    public static class FreshViewModelResolver
    {
        /// <summary>
        /// Maps view model types to page type names; must be set before the first resolve.
        /// </summary>
        public static IFreshViewModelMapper ViewModelMapper { get; set; }

        /// <summary>
        /// A new <typeparamref name="T"/> and its page, initialised with no data.
        /// </summary>
        public static Page ResolveViewModel<T>()
            where T : FreshBaseViewModel
        {
            return ResolveViewModel<T>(null);
        }

        /// <summary>
        /// A new <typeparamref name="T"/> and its page, initialised with <paramref name="data"/>.
        /// </summary>
        public static Page ResolveViewModel<T>(object data)
            where T : FreshBaseViewModel
        {
            return ResolveViewModel(data, FreshIOC.Container.Resolve<T>());
        }

        /// <summary>
        /// A new view model of <paramref name="type"/> and its page, initialised with <paramref name="data"/>.
        /// </summary>
        public static Page ResolveViewModel(Type type, object data)
        {
            var viewModel = FreshIOC.Container.Resolve(type) as FreshBaseViewModel;
            if (viewModel == null)
            {
                throw new InvalidOperationException($"{type.FullName} is not a view model.");
            }

            return ResolveViewModel(data, viewModel);
        }

        /// <summary>
        /// A new page for the existing <paramref name="viewModel"/>, initialised with <paramref name="data"/>.
        /// </summary>
        public static Page ResolveViewModel(object data, FreshBaseViewModel viewModel)
        {
            if (ViewModelMapper == null)
            {
                throw new InvalidOperationException("FreshViewModelResolver.ViewModelMapper is not set.");
            }

            var name = ViewModelMapper.GetPageTypeName(viewModel.GetType());
            var pageType = name == null ? null : Type.GetType(name);
            if (pageType == null)
            {
                throw new Exception(name + " not found");
            }

            var page = (Page)FreshIOC.Container.Resolve(pageType);
            return BindingPageModel(data, page, viewModel);
        }

        /// <summary>
        /// Binds <paramref name="viewModel"/> to <paramref name="page"/>: hooks Appearing and
        /// Disappearing, sets CurrentPage and CoreMethods, calls Init(<paramref name="data"/>), then
        /// sets the page's BindingContext. Returns the page.
        /// </summary>
        public static Page BindingPageModel(object data, Page page, FreshBaseViewModel viewModel)
        {
            viewModel.WireEvents(page);
            viewModel.CurrentPage = page;
            viewModel.CoreMethods = new ViewModelCoreMethods(page, viewModel);
            viewModel.Init(data);
            page.BindingContext = viewModel;
            return page;
        }
    }
}
