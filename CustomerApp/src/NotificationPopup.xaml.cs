/*
 * Backs a popup that shows a message with an icon and color picked from a type string. The
 * constructor stores Message and Type, then ProcessMessage maps Type to an icon glyph and a named
 * color resource. Any unrecognised type gets the same glyph and color as the property defaults.
 * Closing removes the top popup from the shared popup navigation stack.
 */
using System;
using System.Runtime.CompilerServices;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace CustomerApp
{
    public partial class NotificationPopup
    {
        /// <summary>
        /// The default color is looked up once, when the class's static fields are initialized, not
        /// per instance.
        /// </summary>
        public static readonly BindableProperty IconColorProperty = BindableProperty.Create(
            nameof(IconColor), typeof(Color), typeof(NotificationPopup), ResourceHelper.FindResource<Color>("NotificationColor"));

        public static readonly BindableProperty IconNameProperty = BindableProperty.Create(
            nameof(IconName), typeof(string), typeof(NotificationPopup), "\uf05a");

        public static readonly BindableProperty MessageProperty = BindableProperty.Create(
            nameof(Message), typeof(string), typeof(NotificationPopup), "");

        private string _type;

        /// <summary>
        /// Changing Type after construction does not re-run ProcessMessage, so the icon and color
        /// keep their earlier values.
        /// </summary>
        public string Type
        {
            get => _type;
            set
            {
                if (string.Equals(_type, value)) return;
                _type = value;
                OnPropertyChanged();
            }
        }

        public NotificationPopup(string message = "", string typeString = "info")
        {
            // Type must be assigned before ProcessMessage runs, because that method reads it to
            // choose the icon and color.
            InitializeComponent();
            Message = message;
            Type = typeString;
            ProcessMessage();
        }

        public Color IconColor
        {
            get => (Color)GetValue(IconColorProperty);
            set
            {
                // Returning early on an equal color skips the extra OnPropertyChanged
                // notification.
                if (IconColor == value) return;
                SetValue(IconColorProperty, value);
                OnPropertyChanged();
            }
        }

        public string IconName
        {
            get => (string)GetValue(IconNameProperty);
            set
            {
                if (string.Equals(IconName, value)) return;
                SetValue(IconNameProperty, value);
                OnPropertyChanged();
            }
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set
            {
                if (string.Equals(Message, value)) return;
                SetValue(MessageProperty, value);
                OnPropertyChanged();
            }
        }

        private void OnClose(object sender, EventArgs e)
        {
            // Pops whichever popup is topmost on the shared stack, which is this one only while it
            // is on top.
            PopupNavigation.Instance.PopAsync();
        }

        private void ProcessMessage()
        {
            // Matching is exact and case-sensitive, so "Error" or null falls through to the
            // default info styling.
            switch (Type)
            {
                case "success":
                    IconName = "\uf058";
                    IconColor = ResourceHelper.FindResource<Color>("OkColor");
                    break;
                case "warning":
                    IconName = "\uf071";
                    IconColor = ResourceHelper.FindResource<Color>("WarningColor");
                    break;
                case "error":
                    IconName = "\uf06a";
                    IconColor = ResourceHelper.FindResource<Color>("ErrorColor");
                    break;
                default:
                    IconName = "\uf05a";
                    IconColor = ResourceHelper.FindResource<Color>("NotificationColor");
                    break;
            }
        }
    }
}
