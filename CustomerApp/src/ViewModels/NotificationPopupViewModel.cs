/*
 * Holds a popup notification's text and severity, and derives an icon name and color for binding
 * from the severity. Init copies Message and Type from another instance passed as init data, then
 * ProcessMessage maps Type to an icon and a color resource. Each setter raises a change
 * notification only when the value actually differs.
 */
using System;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class NotificationPopupViewModel : BaseViewModel
    {
        string message;
        public string Message
        {
            get => message;
            set
            {
                // Comparison is ordinal, so "Success" and "success" count as different values and
                // both raise a notification.
                if (String.Equals(message, value, StringComparison.Ordinal)) return;
                message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        string type;
        public string Type
        {
            get => type;
            set
            {
                if (String.Equals(type, value, StringComparison.Ordinal)) return;
                type = value;
                RaisePropertyChanged(nameof(Type));
            }
        }

        string iconName;
        public string IconName
        {
            get => iconName;
            set
            {
                if (String.Equals(iconName, value, StringComparison.Ordinal)) return;
                iconName = value;
                RaisePropertyChanged(nameof(IconName));
            }
        }

        Color iconColor;
        public Color IconColor
        {
            get => iconColor;
            set
            {
                if (iconColor == value) return;
                iconColor = value;
                RaisePropertyChanged(nameof(IconColor));
            }
        }

        public override void Init(object initData)
        {
            base.Init(initData);
            // Init data of any other type is ignored, so the icon and color stay unset.
            if (initData is NotificationPopupViewModel model)
            {
                Message = model.Message;
                // Type must be assigned before ProcessMessage runs, because the switch reads it.
                Type = model.Type;

                ProcessMessage();
            }
        }

        void ProcessMessage()
        {
            // Matching is case-sensitive, so "Error", null or any unknown value falls through to
            // the default info icon and color.
            switch (Type)
            {
                case "success":
                    IconName = "fas-check-circle";
                    IconColor = ResourceHelper.FindResource<Color>("OkColor");
                    break;
                case "warning":
                    IconName = "fas-exclamation-triangle";
                    IconColor = ResourceHelper.FindResource<Color>("WarningColor");
                    break;
                case "error":
                    IconName = "fas-exclamation-circle";
                    IconColor = ResourceHelper.FindResource<Color>("ErrorColor");
                    break;
                default:
                    IconName = "fas-info-circle";
                    IconColor = ResourceHelper.FindResource<Color>("NotificationColor");
                    break;
            }
        }
    }
}
