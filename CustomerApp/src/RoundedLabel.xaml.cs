/*
 * Wraps an inner label in a content view and exposes its styling as bindable properties: corner
 * radius, font attributes and size, text alignment, line breaking, text and color. Each value
 * lives in the BindableProperty store with its own registered default. Each CLR setter returns
 * early on an unchanged value, then writes the value and raises a change notification. Only the
 * line break mode is copied onto the inner label from this code, through a property-changed
 * callback.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    [ExcludeFromCodeCoverage]
    public partial class RoundedLabel : ContentView
    {
        public RoundedLabel()
        {
            // Builds the view tree, including the inner label that the LineBreakMode callback
            // writes to, so it must run before any line break mode change reaches that callback.
            InitializeComponent();
        }

        /// <summary>
        /// The registered default, 6.0 here, applies until a value is set. TwoWay binding lets a
        /// bound source receive changes made on the control.
        /// </summary>
        public static readonly BindableProperty CornerRadiusProperty =
            BindableProperty.Create(nameof(CornerRadius), typeof(double), typeof(RoundedLabel), 6.0, BindingMode.TwoWay);

        public static readonly BindableProperty FontAttributesProperty =
            BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(RoundedLabel), null, BindingMode.TwoWay);

        public static readonly BindableProperty FontSizeProperty =
            BindableProperty.Create(nameof(FontSize), typeof(double), typeof(RoundedLabel), 10.0, BindingMode.TwoWay);

        public static readonly BindableProperty HorizontalTextAlignmentProperty =
            BindableProperty.Create(nameof(HorizontalTextAlignment), typeof(TextAlignment), typeof(RoundedLabel), TextAlignment.Center, BindingMode.TwoWay);

        /// <summary>
        /// Unlike the others, this property binds OneWay, and its callback copies each new value n
        /// onto the inner label. The callback does not run for the WordWrap default, so the label
        /// keeps its own setting until a different mode is set.
        /// </summary>
        public static readonly BindableProperty LineBreakModeProperty =
            BindableProperty.Create(nameof(LineBreakMode), typeof(LineBreakMode), typeof(RoundedLabel), LineBreakMode.WordWrap, BindingMode.OneWay,
                propertyChanged: (s, o, n) => ((RoundedLabel)s).label.LineBreakMode = (LineBreakMode)n);

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(RoundedLabel), string.Empty, BindingMode.TwoWay);

        /// <summary>
        /// Text is white by default, and both alignments below default to centered.
        /// </summary>
        public static readonly BindableProperty TextColorProperty =
            BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(RoundedLabel), Color.White, BindingMode.TwoWay);

        public static readonly BindableProperty VerticalTextAlignmentProperty =
            BindableProperty.Create(nameof(VerticalTextAlignment), typeof(TextAlignment), typeof(RoundedLabel), TextAlignment.Center, BindingMode.TwoWay);

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set
            {
                // An equal value skips both SetValue and the extra notification. Bindings and XAML
                // call SetValue directly, so they never pass through this check.
                if (CornerRadius == value) return;
                SetValue(CornerRadiusProperty, value);
                // With no argument, the caller's member name, CornerRadius, becomes the reported
                // property name.
                OnPropertyChanged();
            }
        }

        public FontAttributes FontAttributes
        {
            get => (FontAttributes)GetValue(FontAttributesProperty);
            set
            {
                if (FontAttributes == value) return;
                SetValue(FontAttributesProperty, value);
                OnPropertyChanged();
            }
        }

        public double FontSize
        {
            get => (double)GetValue(FontSizeProperty);
            set
            {
                if (FontSize == value) return;
                SetValue(FontSizeProperty, value);
                OnPropertyChanged();
            }
        }

        public TextAlignment HorizontalTextAlignment
        {
            get => (TextAlignment)GetValue(HorizontalTextAlignmentProperty);
            set
            {
                if (HorizontalTextAlignment == value) return;
                SetValue(HorizontalTextAlignmentProperty, value);
                OnPropertyChanged();
            }
        }

        public LineBreakMode LineBreakMode
        {
            get => (LineBreakMode)GetValue(LineBreakModeProperty);
            set
            {
                if (LineBreakMode == value) return;
                SetValue(LineBreakModeProperty, value);
                OnPropertyChanged();
            }
        }

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set
            {
                // The comparison is ordinal, so "abc" and "ABC" differ and the new value is
                // stored. Null and empty also differ, so assigning "" while Text is null still
                // writes.
                if (string.Equals(Text, value, StringComparison.Ordinal)) return;
                SetValue(TextProperty, value);
                OnPropertyChanged();
            }
        }

        public Color TextColor
        {
            get => (Color)GetValue(TextColorProperty);
            set
            {
                if (TextColor == value) return;
                SetValue(TextColorProperty, value);
                OnPropertyChanged();
            }
        }

        public TextAlignment VerticalTextAlignment
        {
            get => (TextAlignment)GetValue(VerticalTextAlignmentProperty);
            set
            {
                if (VerticalTextAlignment == value) return;
                SetValue(VerticalTextAlignmentProperty, value);
                OnPropertyChanged();
            }
        }
    }
}
