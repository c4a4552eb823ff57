/*
 * A Xamarin.Forms content view exposing two boolean flags and one command as bindable properties,
 * for a parent page to bind into it. Each property follows the same pattern: its changed callback
 * hands the new value to the matching CLR setter, and that setter stores the value only when it
 * differs from the current one. The early return is what stops the store, callback and setter from
 * calling each other forever.
 */
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ListingView : ContentView
    {
        public ListingView()
        {
            // Builds the elements declared in the view's XAML, which is compiled ahead of time as
            // the XamlCompilation attribute requests.
            InitializeComponent();
        }

        #region Bindable properties

        /// <summary>
        /// Defaults to false and binds one way. When a binding changes the value, the callback
        /// re-enters the setter, which finds the value already stored and returns at once.
        /// </summary>
        public static readonly BindableProperty HideInstantAccessBannerProperty =
            BindableProperty.Create(propertyName: "HideInstantAccessBanner",
                                    returnType: typeof(bool),
                                    defaultValue: default(bool),
                                    defaultBindingMode: BindingMode.OneWay,
                                    declaringType: typeof(ListingView),
                                    propertyChanged: (bindable, value, newValue) => ((ListingView)bindable).HideInstantAccessBanner = (bool)newValue);

        public bool HideInstantAccessBanner
        {
            get => (bool)GetValue(HideInstantAccessBannerProperty);
            set
            {
                // This check ends the round trip. Setting true over false calls SetValue, which
                // fires the callback. The callback calls this setter again with true, the values
                // now match, and the setter returns.
                if (HideInstantAccessBanner == value)
                {
                    return;
                }

                SetValue(HideInstantAccessBannerProperty, value);
                // The caller-member-name default raises the change under the name
                // HideInstantAccessBanner.
                OnPropertyChanged();
            }
        }

        public static readonly BindableProperty HideOpenHomeBannerProperty =
            BindableProperty.Create(propertyName: "HideOpenHomeBanner",
                                    returnType: typeof(bool),
                                    defaultValue: default(bool),
                                    defaultBindingMode: BindingMode.OneWay,
                                    declaringType: typeof(ListingView),
                                    propertyChanged: (bindable, value, newValue) => ((ListingView)bindable).HideOpenHomeBanner = (bool)newValue);

        public bool HideOpenHomeBanner
        {
            get => (bool)GetValue(HideOpenHomeBannerProperty);
            set
            {
                if (HideOpenHomeBanner == value)
                {
                    return;
                }

                SetValue(HideOpenHomeBannerProperty, value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Starts as null. The command is only stored and handed on here; nothing in this view
        /// executes it.
        /// </summary>
        public static readonly BindableProperty SeeDetailsCommandProperty =
            BindableProperty.Create(propertyName: "SeeDetailsCommand",
                                    returnType: typeof(ICommand),
                                    declaringType: typeof(ListingView),
                                    defaultValue: default(ICommand),
                                    defaultBindingMode: BindingMode.OneWay,
                                    propertyChanged: (bindable, value, newValue) => ((ListingView)bindable).SeeDetailsCommand = (ICommand)newValue);

        public ICommand SeeDetailsCommand
        {
            get => (ICommand)GetValue(SeeDetailsCommandProperty);
            set
            {
                // object.Equals treats two nulls as equal and otherwise calls the command's own
                // Equals, so assigning the same instance again does nothing.
                if (object.Equals(SeeDetailsCommand, value))
                {
                    return;
                }

                SetValue(SeeDetailsCommandProperty, value);
                OnPropertyChanged();
            }
        }

        #endregion
    }
}
