// Stand-in for the popup-page package's popup navigation service.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    /// <summary>
    /// The popup stack (one for each app loaded). A pushed page gets the application as its
    /// parent, so its DynamicResource references reach the application's resources; the parent is
    /// cleared again when the page is popped.
    /// </summary>
    public class PopupNavigation : IPopupNavigation
    {
        private static volatile IPopupNavigation _instance = new PopupNavigation();

        private readonly object _gate = new object();

        private readonly List<PopupPage> _stack = new List<PopupPage>();

        /// <summary>
        /// The running app's popup stack.
        /// </summary>
        public static IPopupNavigation Instance => _instance;

        /// <summary>
        /// Gives a newly loaded app its own empty popup stack, as its new process would; the stack
        /// an earlier app holds stays with that app (the stand-in phone calls this).
        /// </summary>
        internal static void Renew()
        {
            _instance = new PopupNavigation();
        }

        /// <inheritdoc />
        public event EventHandler PopupStackChanged;

        /// <inheritdoc />
        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (_gate)
                {
                    return _stack.ToList();
                }
            }
        }

        /// <inheritdoc />
        public Task PushAsync(PopupPage page, bool animate = true)
        {
            if (page == null)
            {
                throw new ArgumentNullException(nameof(page));
            }

            lock (_gate)
            {
                if (_stack.Contains(page))
                {
                    throw new InvalidOperationException("This popup is already on the popup stack.");
                }

                _stack.Add(page);
            }

            if (page.Parent == null && Application.Current != null)
            {
                page.Parent = Application.Current;
            }

            page.SendAppearing();
            PopupStackChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task PopAsync(bool animate = true, bool closeAllPopups = false)
        {
            if (closeAllPopups)
            {
                return PopAllAsync(animate);
            }

            PopupPage page;
            lock (_gate)
            {
                if (_stack.Count == 0)
                {
                    throw new InvalidOperationException("The popup stack is empty.");
                }

                page = _stack[_stack.Count - 1];
            }

            return RemovePageAsync(page, animate);
        }

        /// <inheritdoc />
        public Task PopAllAsync(bool animate = true)
        {
            List<PopupPage> pages;
            lock (_gate)
            {
                if (_stack.Count == 0)
                {
                    throw new InvalidOperationException("The popup stack is empty.");
                }

                pages = _stack.ToList();
                pages.Reverse();
                _stack.Clear();
            }

            foreach (var page in pages)
            {
                Hide(page);
            }

            PopupStackChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task RemovePageAsync(PopupPage page, bool animate = true)
        {
            lock (_gate)
            {
                if (!_stack.Remove(page))
                {
                    throw new InvalidOperationException("This popup is not on the popup stack.");
                }
            }

            Hide(page);
            PopupStackChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        private static void Hide(PopupPage page)
        {
            page.SendDisappearing();
            if (page.Parent == Application.Current)
            {
                page.Parent = null;
            }
        }
    }
}
