/*
 * Shows a popup with a title, a message and an SVG file name, each stored in a bindable property
 * that the XAML markup can bind to. The constructor loads the markup, assigns the three strings
 * and then builds a close command. That command removes the topmost popup from the
 * Rg.Plugins.Popup navigation stack. Each property setter returns early when the new value equals
 * the current one, so an unchanged value raises no change notification.
 */
using System;
using System.Windows.Input;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    /// <summary>
    /// Large Notification Popup
    /// </summary>
    public partial class LargeNotificationPopup {

        #region BindableProperties
        /// <summary>
        /// Each bindable property is registered on this type, holds a string and defaults to null,
        /// so an unset value reads back as null.
        /// </summary>
        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create(nameof(Message), typeof(string), typeof(LargeNotificationPopup), null);
        public static readonly BindableProperty TitleMessageProperty =
            BindableProperty.Create(nameof(TitleMessage), typeof(string), typeof(LargeNotificationPopup), null);
        public static readonly BindableProperty SvgFileNameProperty =
                    BindableProperty.Create(nameof(SvgFileName), typeof(string), typeof(LargeNotificationPopup), null);
        #endregion

        #region Private Members
        private ICommand closeCommand;
        #endregion

        #region Constructor
        /// <summary>
        /// Any of the three strings may be null. Because the defaults are also null, a null
        /// argument hits the early return in its setter and raises no notification.
        /// </summary>
        public LargeNotificationPopup(string title, string message, string svgFileName) {
            InitializeComponent();
            SvgFileName = svgFileName;
			TitleMessage = title;
            Message = message;
            Message = message;

            // The command ignores its argument, and executing it closes the topmost popup in the
            // shared navigation stack.
            CloseCommand = new Command(args => {
                OnClose();
            });
        }
	
        #endregion

        #region Commands

        public ICommand CloseCommand {
            get {
                return closeCommand;
            }
            set {
                // Object.Equals compares references unless the command type overrides it, so
                // assigning the same instance again does nothing.
                if (Equals(closeCommand, value)) {
                    return;
                }
                closeCommand = value;
                OnPropertyChanged(nameof(CloseCommand));
            }
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Message
        /// </summary>
        public string Message {
            get {
                return (string)GetValue(MessageProperty);
            }
            set {
                // The comparison is ordinal, so "ok" and "OK" differ and a change of case alone
                // still stores the value and notifies.
                if (String.Equals(Message, value, StringComparison.Ordinal)) {
                    return;
                }

                SetValue(MessageProperty, value);
                OnPropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// Title Message
        /// </summary>
        public string TitleMessage {
            get {
                return (string)GetValue(TitleProperty);
            }
            set {
                if (String.Equals(TitleMessage, value, StringComparison.Ordinal)) {
                    return;
                }

                SetValue(TitleProperty, value);
                OnPropertyChanged(nameof(TitleMessage));
            }
        }

        /// <summary>
        /// SVG File Name
        /// </summary>
        public string SvgFileName {
            get {
                return (string)GetValue(SvgFileNameProperty);
            }
            set {
                if (String.Equals(SvgFileName, value, StringComparison.Ordinal)) {
                    return;
                }

                SetValue(SvgFileNameProperty, value);
                OnPropertyChanged(nameof(SvgFileName));
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Pops the topmost popup from the shared PopupNavigation instance, which may not be this
        /// popup.
        /// </summary>
        private void OnClose() {
            PopupNavigation.Instance.PopAsync();
        }
        #endregion
    }
}
