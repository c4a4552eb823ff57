// Stand-in for the UI kit's check box: a box that flips IsChecked when tapped, followed by
// its content (usually a Label).
using System;
using System.Globalization;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    /// <summary>
    /// A check box. A tap flips <see cref="IsChecked"/> while the box is enabled; IsChecked binds
    /// two-way by default. The box is drawn as the text "[x]" or "[ ]" before the content.
    /// </summary>
    [ContentProperty(nameof(Content))]
    public class Checkbox : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(
            nameof(IsChecked), typeof(bool), typeof(Checkbox), false, BindingMode.TwoWay);

        public Checkbox()
        {
            ControlTemplate = new ControlTemplate(CreateTemplateRoot);
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(Toggle) });
        }

        public bool IsChecked
        {
            get => (bool)GetValue(IsCheckedProperty);
            set => SetValue(IsCheckedProperty, value);
        }

        private void Toggle()
        {
            if (IsEnabled)
            {
                IsChecked = !IsChecked;
            }
        }

        private static object CreateTemplateRoot()
        {
            var box = new Label { VerticalOptions = LayoutOptions.Center };
            box.SetBinding(Label.TextProperty, new Binding(nameof(IsChecked), source: RelativeBindingSource.TemplatedParent, converter: BoxTextConverter.Instance));
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Children = { box, new ContentPresenter() }
            };
        }

        private sealed class BoxTextConverter : IValueConverter
        {
            internal static readonly BoxTextConverter Instance = new BoxTextConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value is bool isChecked && isChecked ? "[x]" : "[ ]";
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
