/*
 * Defines a reusable view whose label text, label text color, frame background color and frame
 * border color are bindable properties, so markup, styles and bindings can set them. The
 * constructor stores the label values before the XAML-defined content is built. Each property
 * wrapper reads and writes through GetValue and SetValue on its static BindableProperty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClusterView : ContentView
    {
        /// <summary>
        /// Label text defaults to white when no value is set.
        /// </summary>
        public static readonly BindableProperty LabelTextColorProperty = BindableProperty.Create(nameof(LabelTextColor), typeof(Color), typeof(ClusterView), Color.White);
        /// <summary>
        /// Background and border share the same default hex color, so they match until one is
        /// changed.
        /// </summary>
        public static readonly BindableProperty FrameBackgroundColorProperty = BindableProperty.Create(nameof(FrameBackgroundColor), typeof(Color), typeof(ClusterView), Color.FromHex("#FFEC7625"));
        public static readonly BindableProperty LabelTextProperty = BindableProperty.Create(nameof(LabelText), typeof(string), typeof(ClusterView), string.Empty);
        public static readonly BindableProperty FrameBorderColorProperty = BindableProperty.Create(nameof(FrameBorderColor), typeof(Color), typeof(ClusterView), Color.FromHex("#FFEC7625"));

        /// <summary>
        /// The label values are written to the bindable properties before InitializeComponent, so
        /// they are already in place when the XAML content is created.
        /// </summary>
        public ClusterView(string labelText, Color labelTextColor)
        {
            LabelText = labelText;
            LabelTextColor = labelTextColor;

            InitializeComponent();

        }
        public Color LabelTextColor
        {
            get => (Color)GetValue(LabelTextColorProperty);
            set
            {
                // Returns early when the color is unchanged, so neither SetValue nor the explicit
                // change notification runs.
                if (LabelTextColor == value)
                    return;

                SetValue(LabelTextColorProperty, value);
                OnPropertyChanged(nameof(LabelTextColor));
            }
        }
        public Color FrameBackgroundColor
        {
            get => (Color)GetValue(FrameBackgroundColorProperty);
            set
            {
                if (FrameBackgroundColor == value)
                    return;

                SetValue(FrameBackgroundColorProperty, value);
                OnPropertyChanged(nameof(FrameBackgroundColor));
            }
        }
        public string LabelText
        {
            get => (string)GetValue(LabelTextProperty);
            set
            {
                // Ordinal comparison is case-sensitive: changing "a" to "A" counts as a change and
                // is stored. Two nulls compare equal, so setting null twice returns early.
                if (string.Equals(LabelText, value, System.StringComparison.Ordinal))
                    return;

                SetValue(LabelTextProperty, value);
                OnPropertyChanged(nameof(LabelText));
            }
        }
        public Color FrameBorderColor
        {
            get => (Color)GetValue(FrameBorderColorProperty);
            set
            {
                if (FrameBorderColor == value)
                    return;

                SetValue(FrameBorderColorProperty, value);
                OnPropertyChanged(nameof(FrameBorderColor));
            }
        }
    }
}
