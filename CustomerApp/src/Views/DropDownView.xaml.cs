/*
 * Wraps a two-way string Value and a bindable tap command for a dropdown-style view. Each change
 * to Value runs TextChanged, which copies it into the QtyValue element from the XAML, and taps run
 * TappedCommand.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Windows.Input;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DropDownView : ContentView
    {
        public DropDownView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Two-way by default, so a new Value flows back to the bound source; the default is "0".
        /// </summary>
        public static readonly BindableProperty ValueProperty =
            BindableProperty.Create(nameof(Value), typeof(string), typeof(DropDownView), "0", defaultBindingMode: BindingMode.TwoWay, propertyChanged: TextChanged);

        public static readonly BindableProperty TappedCommandProperty = 
            BindableProperty.Create(nameof(TappedCommand), typeof(ICommand), typeof(DropDownView),null, propertyChanged:null, defaultBindingMode:BindingMode.OneWay);

        public ICommand TappedCommand
        {
            get { return (ICommand)GetValue(TappedCommandProperty); }
            set
            {
                if (Equals(TappedCommand, value))
                    return;
                SetValue(TappedCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public string Value
        {
            get { return (String)GetValue(ValueProperty); }
            set
            {
                // Ordinal comparison skips SetValue and the extra change notice when the string is
                // the same.
                if (String.Equals(Value, value, StringComparison.Ordinal))
                    return;
                SetValue(ValueProperty, value);
                OnPropertyChanged();
            }
        }

        private void Tapped_Clicked(object sender, EventArgs e)
        {
            // With no command bound, a tap does nothing.
            TappedCommand?.Execute(null);
        }

        static void TextChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var ctrl = (DropDownView)bindable;
            // A null value shows as an empty string, because Convert.ToString on a null object
            // returns empty.
            ctrl.QtyValue.Text = Convert.ToString(newValue);
        }
    }
}
