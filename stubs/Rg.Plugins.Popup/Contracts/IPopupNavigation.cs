// Stand-in for the popup-page package's popup navigation contract.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;

namespace Rg.Plugins.Popup.Contracts
{
    /// <summary>
    /// A stack of popup pages shown above the application's main page.
    /// </summary>
    public interface IPopupNavigation
    {
        /// <summary>
        /// Raised after every push or pop, once the stack holds its new content.
        /// </summary>
        event EventHandler PopupStackChanged;

        /// <summary>
        /// The popups shown, bottom first; the last one is on top.
        /// </summary>
        IReadOnlyList<PopupPage> PopupStack { get; }

        /// <summary>
        /// Shows <paramref name="page"/> on top of the stack and raises its Appearing.
        /// </summary>
        Task PushAsync(PopupPage page, bool animate = true);

        /// <summary>
        /// Removes the top popup (or every popup when <paramref name="closeAllPopups"/>) and raises
        /// Disappearing on each; throws when the stack is empty.
        /// </summary>
        Task PopAsync(bool animate = true, bool closeAllPopups = false);

        /// <summary>
        /// Removes every popup, top first; throws when the stack is empty.
        /// </summary>
        Task PopAllAsync(bool animate = true);

        /// <summary>
        /// Removes <paramref name="page"/> wherever it is in the stack; throws when it is not there.
        /// </summary>
        Task RemovePageAsync(PopupPage page, bool animate = true);
    }
}
