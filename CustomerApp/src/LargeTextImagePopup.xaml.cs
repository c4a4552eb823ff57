/*
 * Holds a popup's title and image file name as bindable values and gives it a close command. The
 * constructor sets both values once and builds the command, which pops the top page of the
 * Rg.Plugins popup stack when executed. The setters return early on equal values and raise change
 * notification only on a real change.
 */
using System;
using Rg.Plugins.Popup.Services;
using System.Windows.Input;
using Xamarin.Forms;

namespace CustomerApp
{
    public partial class LargeTextImagePopup
    {
        public static readonly BindableProperty TitleMessageProperty =
            BindableProperty.Create(nameof(TitleMessage), typeof(string), typeof(LargeNotificationPopup), null, BindingMode.OneWay);

        public static readonly BindableProperty SvgFileNameProperty =
            BindableProperty.Create(nameof(ImageFileName), typeof(string), typeof(LargeNotificationPopup), null, BindingMode.OneWay);

        ICommand _CloseCommand;
        public ICommand CloseCommand
        {
            get => _CloseCommand;
            set
            {
                // The static object.Equals accepts null on either side, so assigning null when the
                // field is already null does nothing.
                if (Equals(_CloseCommand, value))
                    return;
                _CloseCommand = value;
                OnPropertyChanged();
            }
        }

        public string TitleMessage
        {
            get => (string)GetValue(TitleProperty);
            set
            {
                if (string.Equals(TitleMessage, value, StringComparison.Ordinal))
                    return;
                SetValue(TitleProperty, value);
                OnPropertyChanged();
            }
        }

        public string ImageFileName
        {
            get => (string)GetValue(SvgFileNameProperty);
            set
            {
                // The comparison is ordinal, so "a.svg" and "A.svg" count as different and trigger
                // an update.
                if (string.Equals(ImageFileName, value, StringComparison.Ordinal))
                    return;
                SetValue(SvgFileNameProperty, value);
                OnPropertyChanged();
            }
        }

        public LargeTextImagePopup(string title, string imageFileName)
        {
            InitializeComponent();

            ImageFileName = imageFileName;
            TitleMessage = title;

            // The command ignores its argument.
            CloseCommand = new Command((args) =>
            {
                OnClose();
            });
        }

        void OnClose()
        {
            // The returned task is not awaited, so OnClose returns before the pop completes.
            PopupNavigation.Instance.PopAsync();
        }
    }
}
