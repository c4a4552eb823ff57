/*
 * Keeps the IsActive flag of a TabbedPage's IActiveAware children in step with the selected tab.
 * Attaching subscribes to CurrentPageChanged and detaching unsubscribes. On each change the
 * handler clears the flag on a previously active child and sets it on the new current page.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CustomerApp.Common.Interfaces;

using Xamarin.Forms;

namespace CustomerApp.Behaviors
{
    [ExcludeFromCodeCoverage]
    public class ActivePageTabbedPageBehavior : Behavior<TabbedPage>
    {
        #region Overridden Methods

        protected override void OnAttachedTo(TabbedPage bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.CurrentPageChanged += OnTabbedPageCurrentPageChanged;
        }

        protected override void OnDetachingFrom(TabbedPage bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.CurrentPageChanged -= OnTabbedPageCurrentPageChanged;
        }

        #endregion Overridden Methods

        #region Private Read-Only Methods

        private void OnTabbedPageCurrentPageChanged(object sender, EventArgs e)
        {
            var tabbedPage = (TabbedPage)sender;

            // Only the first child that is still active and is not the current page is cleared.
            // Children that don't implement IActiveAware are skipped, including a current page
            // that doesn't.
            var oldActivePage = tabbedPage.Children
                .OfType<IActiveAware>()
                .FirstOrDefault(c => c.IsActive && (tabbedPage.CurrentPage != c));
            if (oldActivePage != null)
            {
                oldActivePage.IsActive = false;
            }

            var activePage = tabbedPage.CurrentPage as IActiveAware;
            if (activePage != null)
            {
                activePage.IsActive = true;
            }
        }

        #endregion Private Read-Only Methods
    }
}
