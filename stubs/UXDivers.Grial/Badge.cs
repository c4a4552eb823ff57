// Stand-in for the UI kit's badge: a small coloured label, e.g. a count on a tab.
using Xamarin.Forms;

namespace UXDivers.Grial
{
    /// <summary>
    /// Shows <see cref="Text"/> in <see cref="TextColor"/> on the badge's BackgroundColor; the
    /// text label is hidden while Text is empty.
    /// </summary>
    public class Badge : ContentView
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(
            nameof(Text), typeof(string), typeof(Badge), default(string),
            propertyChanged: (bindable, oldValue, newValue) => ((Badge)bindable).UpdateLabel());

        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(
            nameof(TextColor), typeof(Color), typeof(Badge), Color.Default,
            propertyChanged: (bindable, oldValue, newValue) => ((Badge)bindable).UpdateLabel());

        private readonly Label _label;

        public Badge()
        {
            _label = new Label
            {
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            Content = _label;
            UpdateLabel();
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        private void UpdateLabel()
        {
            if (_label == null)
            {
                return;
            }
            _label.Text = Text;
            _label.TextColor = TextColor;
            _label.IsVisible = !string.IsNullOrEmpty(Text);
        }
    }
}
