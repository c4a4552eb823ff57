// Stand-in for the popup-page package's page type.
using Rg.Plugins.Popup.Interfaces.Animations;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A content page shown above the main page by the popup navigation.
    /// </summary>
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// Backing property of <see cref="CloseWhenBackgroundIsClicked"/>.
        /// </summary>
        public static readonly BindableProperty CloseWhenBackgroundIsClickedProperty =
            BindableProperty.Create(nameof(CloseWhenBackgroundIsClicked), typeof(bool), typeof(PopupPage), true);

        /// <summary>
        /// Backing property of <see cref="Animation"/>.
        /// </summary>
        public static readonly BindableProperty AnimationProperty =
            BindableProperty.Create(nameof(Animation), typeof(IPopupAnimation), typeof(PopupPage));

        /// <summary>
        /// Whether a tap on the background outside the content pops this page.
        /// </summary>
        public bool CloseWhenBackgroundIsClicked
        {
            get => (bool)GetValue(CloseWhenBackgroundIsClickedProperty);
            set => SetValue(CloseWhenBackgroundIsClickedProperty, value);
        }

        /// <summary>
        /// How the page animates in and out (kept, not played: there is no animation on the console).
        /// </summary>
        public IPopupAnimation Animation
        {
            get => (IPopupAnimation)GetValue(AnimationProperty);
            set => SetValue(AnimationProperty, value);
        }

        /// <summary>
        /// Called by the screen when the user taps outside the popup's content: when
        /// <see cref="OnBackgroundClicked"/> says so, the page is removed from the popup stack.
        /// Returns whether it was removed.
        /// </summary>
        public bool SendBackgroundClick()
        {
            if (!OnBackgroundClicked())
            {
                return false;
            }

            ((PopupNavigation)PopupNavigation.Instance).RemovePageAsync(this);
            return true;
        }

        /// <summary>
        /// A popup does not handle the back button itself (returns false), so the screen closes
        /// it. Without this, a page whose parent is the application would pop the application's
        /// modal stack instead.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return false;
        }

        /// <summary>
        /// Whether a background tap closes the page; by default <see cref="CloseWhenBackgroundIsClicked"/>.
        /// </summary>
        protected virtual bool OnBackgroundClicked()
        {
            return CloseWhenBackgroundIsClicked;
        }
    }
}
