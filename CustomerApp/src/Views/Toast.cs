/*
 * Builds a horizontal bar holding a message label and a close button, whose text, colours and font
 * size are bound to the toast's own bindable properties. Visibility follows IsOpen through its
 * changed callback. The close button writes false back to IsOpen, and because that property binds
 * two-way by default, the bound source learns that the user closed the toast.
 */
using Xamarin.Forms;

namespace CustomerApp.Views
{
    /// <summary>
    /// A bar showing <see cref="Message"/> with a close button; shown while
    /// <see cref="IsOpen"/> is true, and the close button sets it back to false.
    /// </summary>
    public class Toast : ContentView
    {
        /// <summary>
        /// Two-way by default, so the close button's write to IsOpen reaches the bound source
        /// without the caller asking for it; the callback keeps IsVisible equal to the new value.
        /// </summary>
        public static readonly BindableProperty IsOpenProperty =
            BindableProperty.Create(nameof(IsOpen), typeof(bool), typeof(Toast), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((Toast)bindable).IsVisible = (bool)newValue);

        public static readonly BindableProperty MessageProperty =
            BindableProperty.Create(nameof(Message), typeof(string), typeof(Toast), null);

        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Toast), Color.Default);

        /// <summary>
        /// One font size of 14 serves both the label and the close button, so they scale together.
        /// </summary>
        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Toast), 14d);

        public static readonly BindableProperty CloseButtonTextProperty =
            BindableProperty.Create(nameof(CloseButtonText), typeof(string), typeof(Toast), null);

        public static readonly BindableProperty ButtonTextColorProperty =
            BindableProperty.Create(nameof(ButtonTextColor), typeof(Color), typeof(Toast), Color.Default);

        public Toast()
        {
            // The changed callback does not run for the default value false, so the initial hidden
            // state has to be set here.
            IsVisible = false;

            var messageLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // Each binding names this control as its source, so the label follows the toast's
            // properties whatever BindingContext the toast is given.
            messageLabel.SetBinding(Label.TextProperty, new Binding(nameof(Message), source: this));
            messageLabel.SetBinding(Label.TextColorProperty, new Binding(nameof(TextColor), source: this));
            messageLabel.SetBinding(Label.FontSizeProperty, new Binding(nameof(FontSize), source: this));

            var closeButton = new Button
            {
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.Center
            };
            closeButton.SetBinding(Button.TextProperty, new Binding(nameof(CloseButtonText), source: this));
            closeButton.SetBinding(Button.TextColorProperty, new Binding(nameof(ButtonTextColor), source: this));
            closeButton.SetBinding(Button.FontSizeProperty, new Binding(nameof(FontSize), source: this));
            // Setting IsOpen to false fires the changed callback, which hides the bar, and also
            // pushes false to a two-way bound source.
            closeButton.Clicked += (sender, e) => IsOpen = false;

            // Padding is 15 on the left and 5 on the right, with none above or below.
            Padding = new Thickness(15, 0, 5, 0);
            // The label fills and expands, which leaves the close button at its natural width on
            // the right edge.
            Content = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Children = { messageLabel, closeButton }
            };
        }

        /// <summary>
        /// True shows the toast; the close button sets it to false (two-way by default).
        /// </summary>
        public bool IsOpen
        {
            get => (bool)GetValue(IsOpenProperty);
            set => SetValue(IsOpenProperty, value);
        }

        public string Message
        {
            get => (string)GetValue(MessageProperty);
            set => SetValue(MessageProperty, value);
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set => SetValue(TextColorProperty, value);
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set => SetValue(FontSizeProperty, value);
        }

        public string CloseButtonText
        {
            get => (string)GetValue(CloseButtonTextProperty);
            set => SetValue(CloseButtonTextProperty, value);
        }

        public Color ButtonTextColor
        {
            get => (Color)GetValue(ButtonTextColorProperty);
            set => SetValue(ButtonTextColorProperty, value);
        }
    }
}
