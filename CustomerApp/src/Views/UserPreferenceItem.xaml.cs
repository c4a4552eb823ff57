/*
 * Shows a text label and an on/off value, each stored as a bindable property that bindings and the
 * compiled XAML can use. Both setters ignore values equal to the stored one, so unchanged
 * assignments raise no notification.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserPreferenceItem : ContentView
    {
        /// <summary>
        /// Defaults to an empty string, so a fresh item shows no label until one is set.
        /// </summary>
        public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(UserPreferenceItem), string.Empty, BindingMode.OneWay);
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(bool), typeof(UserPreferenceItem), false, BindingMode.OneWay);

        public UserPreferenceItem()
        {
            InitializeComponent();
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set
            {
                // Ordinal comparison, so "Wifi" and "wifi" count as different and the second
                // assignment is stored.
                if (string.Equals(Label, value, StringComparison.Ordinal))
                    return;

                SetValue(LabelProperty, value);
                // Raises the change notification for "Label", taken from the caller's member name.
                OnPropertyChanged();
            }
        }

        public bool Value
        {
            get { return (bool)GetValue(ValueProperty); }
            set
            {
                if (Value == value)
                    return;

                SetValue(ValueProperty, value);
                // Reached only when the value actually flips, for example false to true.
                OnPropertyChanged();
            }
        }
    }
}
