/*
 * Provides a page that tracks whether it is active and logs a message when it appears or
 * disappears. Setting IsActive to a new value raises a property-change notice and then
 * IsActiveChanged, while setting the same value again does nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;

using CustomerApp.Common.Interfaces;

using Concrete.Mobile.Logging.Abstractions;

using FreshMvvmExtended;

using Xamarin.Forms;

namespace CustomerApp.Pages
{
    [ExcludeFromCodeCoverage]
    public class LazyLoadedContentPage : Page, IActiveAware
    {
        /// <summary>
        /// Resolved during field initialization, so an ILogger must be registered in the container
        /// before any instance is constructed.
        /// </summary>
        private readonly ILogger _logger = FreshIOC.Container.Resolve<ILogger>();

        public LazyLoadedContentPage()
        {
        }

        private bool _isActive;
        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get => _isActive;

            set
            {
                // Skipping equal values keeps repeated sets from firing the notice or the event.
                if (_isActive != value)
                {
                    _isActive = value;
                    // With no argument, the caller's member name, IsActive, is used as the
                    // property name.
                    OnPropertyChanged();

                    IsActiveChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _logger.Log("LazyLoadedContentPageAppearing");
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _logger.Log("LazyLoadedContentPageDisappearing");
        }
    }
}
