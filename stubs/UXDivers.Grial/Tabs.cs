// Stand-in for the UI kit's tab control and tab item, as far as the app's styles and templates
// set and bind them.
using Xamarin.Forms;

namespace UXDivers.Grial
{
    /// <summary>
    /// Where the strip of tab headers sits.
    /// </summary>
    public enum TabStripPlacement
    {
        Top,
        Bottom
    }

    /// <summary>
    /// One tab header. Its control template binds the Current* values, which follow
    /// <see cref="IsSelected"/>.
    /// </summary>
    public class TabItem : TemplatedView
    {
        public static readonly BindableProperty TextProperty = Create<string>(nameof(Text), null);
        public static readonly BindableProperty FontSizeProperty = Create(nameof(FontSize), 14.0);
        public static readonly BindableProperty TextColorProperty = Create(nameof(TextColor), Color.Default);
        public static readonly BindableProperty TextColorSelectedProperty = Create(nameof(TextColorSelected), Color.Default);
        public static readonly BindableProperty IconTextProperty = Create<string>(nameof(IconText), null);
        public static readonly BindableProperty IconImageProperty = Create<ImageSource>(nameof(IconImage), null);
        public static readonly BindableProperty IconTextFontFamilyProperty = Create<string>(nameof(IconTextFontFamily), null);
        public static readonly BindableProperty IconTextFontSizeProperty = Create(nameof(IconTextFontSize), 24.0);
        public static readonly BindableProperty IconTextColorProperty = Create(nameof(IconTextColor), Color.Default);
        public static readonly BindableProperty IconTextColorSelectedProperty = Create(nameof(IconTextColorSelected), Color.Default);
        public static readonly BindableProperty IsSelectedProperty = Create(nameof(IsSelected), false);
        public static readonly BindableProperty BadgeTextProperty = Create<string>(nameof(BadgeText), null);
        public static readonly BindableProperty BadgeTextColorProperty = Create(nameof(BadgeTextColor), Color.Default);
        public static readonly BindableProperty BadgeBackgroundColorProperty = Create(nameof(BadgeBackgroundColor), Color.Default);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }

        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }

        public Color TextColorSelected { get => (Color)GetValue(TextColorSelectedProperty); set => SetValue(TextColorSelectedProperty, value); }

        public string IconText { get => (string)GetValue(IconTextProperty); set => SetValue(IconTextProperty, value); }

        public ImageSource IconImage { get => (ImageSource)GetValue(IconImageProperty); set => SetValue(IconImageProperty, value); }

        public string IconTextFontFamily { get => (string)GetValue(IconTextFontFamilyProperty); set => SetValue(IconTextFontFamilyProperty, value); }

        public double IconTextFontSize { get => (double)GetValue(IconTextFontSizeProperty); set => SetValue(IconTextFontSizeProperty, value); }

        public Color IconTextColor { get => (Color)GetValue(IconTextColorProperty); set => SetValue(IconTextColorProperty, value); }

        public Color IconTextColorSelected { get => (Color)GetValue(IconTextColorSelectedProperty); set => SetValue(IconTextColorSelectedProperty, value); }

        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); set => SetValue(IsSelectedProperty, value); }

        public string BadgeText { get => (string)GetValue(BadgeTextProperty); set => SetValue(BadgeTextProperty, value); }

        public Color BadgeTextColor { get => (Color)GetValue(BadgeTextColorProperty); set => SetValue(BadgeTextColorProperty, value); }

        public Color BadgeBackgroundColor { get => (Color)GetValue(BadgeBackgroundColorProperty); set => SetValue(BadgeBackgroundColorProperty, value); }

        public Color CurrentTextColor => IsSelected ? TextColorSelected : TextColor;

        public Color CurrentIconTextColor => IsSelected ? IconTextColorSelected : IconTextColor;

        public string CurrentIconText => IconText;

        public ImageSource CurrentIconImage => IconImage;

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            switch (propertyName)
            {
                case nameof(IsSelected):
                    base.OnPropertyChanged(nameof(CurrentTextColor));
                    base.OnPropertyChanged(nameof(CurrentIconTextColor));
                    break;
                case nameof(TextColor):
                case nameof(TextColorSelected):
                    base.OnPropertyChanged(nameof(CurrentTextColor));
                    break;
                case nameof(IconTextColor):
                case nameof(IconTextColorSelected):
                    base.OnPropertyChanged(nameof(CurrentIconTextColor));
                    break;
                case nameof(IconText):
                    base.OnPropertyChanged(nameof(CurrentIconText));
                    break;
                case nameof(IconImage):
                    base.OnPropertyChanged(nameof(CurrentIconImage));
                    break;
            }
        }

        private static BindableProperty Create<T>(string name, T defaultValue)
        {
            return BindableProperty.Create(name, typeof(T), typeof(TabItem), defaultValue);
        }
    }

    /// <summary>
    /// A tab control's look, as the app's styles set it: the style and template of its tab
    /// headers, the strip's colours, height, style and placement, and whether switching animates.
    /// </summary>
    public class TabControl : ContentView
    {
        public static readonly BindableProperty TabItemStyleProperty = Create<Style>(nameof(TabItemStyle), null);
        public static readonly BindableProperty TabItemControlTemplateProperty = Create<ControlTemplate>(nameof(TabItemControlTemplate), null);
        public static readonly BindableProperty TabStripBackgroundColorProperty = Create(nameof(TabStripBackgroundColor), Color.Default);
        public static readonly BindableProperty TabContentBackgroundColorProperty = Create(nameof(TabContentBackgroundColor), Color.Default);
        public static readonly BindableProperty AnimateTransitionProperty = Create(nameof(AnimateTransition), false);
        public static readonly BindableProperty TabStripPlacementProperty = Create(nameof(TabStripPlacement), TabStripPlacement.Top);
        public static readonly BindableProperty TabStripStyleProperty = Create<Style>(nameof(TabStripStyle), null);
        public static readonly BindableProperty TabStripHeightProperty = Create(nameof(TabStripHeight), -1.0);

        public Style TabItemStyle { get => (Style)GetValue(TabItemStyleProperty); set => SetValue(TabItemStyleProperty, value); }

        public ControlTemplate TabItemControlTemplate { get => (ControlTemplate)GetValue(TabItemControlTemplateProperty); set => SetValue(TabItemControlTemplateProperty, value); }

        public Color TabStripBackgroundColor { get => (Color)GetValue(TabStripBackgroundColorProperty); set => SetValue(TabStripBackgroundColorProperty, value); }

        public Color TabContentBackgroundColor { get => (Color)GetValue(TabContentBackgroundColorProperty); set => SetValue(TabContentBackgroundColorProperty, value); }

        public bool AnimateTransition { get => (bool)GetValue(AnimateTransitionProperty); set => SetValue(AnimateTransitionProperty, value); }

        public TabStripPlacement TabStripPlacement { get => (TabStripPlacement)GetValue(TabStripPlacementProperty); set => SetValue(TabStripPlacementProperty, value); }

        public Style TabStripStyle { get => (Style)GetValue(TabStripStyleProperty); set => SetValue(TabStripStyleProperty, value); }

        public double TabStripHeight { get => (double)GetValue(TabStripHeightProperty); set => SetValue(TabStripHeightProperty, value); }

        private static BindableProperty Create<T>(string name, T defaultValue)
        {
            return BindableProperty.Create(name, typeof(T), typeof(TabControl), defaultValue);
        }
    }
}
