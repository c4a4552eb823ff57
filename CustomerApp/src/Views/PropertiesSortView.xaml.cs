/*
 * Exposes a sort command, a current-sort label and a listings-available text as bindable
 * properties of a compiled-XAML content view, each defaulting to two-way binding. The CLR wrappers
 * read and write those properties and skip any write equal to the current value.
 */
using System.Windows.Input;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PropertiesSortBar : ContentView {
        public PropertiesSortBar() {
            InitializeComponent();
        }

        /// <summary>
        /// No default value is given, so ChangeSortCommand reads null until a command is bound or
        /// assigned.
        /// </summary>
        public static readonly BindableProperty ChangeSortCommandProperty = BindableProperty.Create(propertyName: "ChangeSortCommand",
            returnType: typeof(Command), declaringType: typeof(PropertiesSortBar), defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Defaults to an empty string rather than null, so the label shows nothing until a value
        /// arrives.
        /// </summary>
        public static readonly BindableProperty CurrentSortLabelProperty = BindableProperty.Create(propertyName: "CurrentSortLabel",
            returnType: typeof(string), declaringType: typeof(PropertiesSortBar), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public static readonly BindableProperty ListingsAvailableProperty = BindableProperty.Create(propertyName: "ListingsAvailable",
            returnType: typeof(string), declaringType: typeof(PropertiesSortBar), defaultValue: string.Empty, defaultBindingMode: BindingMode.TwoWay);

        public ICommand ChangeSortCommand {
            get { return (ICommand)GetValue(ChangeSortCommandProperty); }
            set {
                // Bindings write through SetValue directly, so this equality guard and the extra
                // notification run only when code assigns the property.
                if (Equals(ChangeSortCommand, value)) {
                    return;
                }

                SetValue(ChangeSortCommandProperty, value);
                OnPropertyChanged(nameof(ChangeSortCommand));
            }
        }

        public string CurrentSortLabel {
            get { return (string)GetValue(CurrentSortLabelProperty); }
            set {
                // The comparison is ordinal, so labels that differ only in case still count as a
                // change.
                if (string.Equals(CurrentSortLabel, value, System.StringComparison.Ordinal)) {
                    return;
                }

                SetValue(CurrentSortLabelProperty, value);
                OnPropertyChanged(nameof(CurrentSortLabel));
            }
        }

        public string ListingsAvailable {
            get { return (string)GetValue(ListingsAvailableProperty); }
            set {
                if (string.Equals(ListingsAvailable, value, System.StringComparison.Ordinal)) {
                    return;
                }

                SetValue(ListingsAvailableProperty, value);
                OnPropertyChanged(nameof(ListingsAvailable));
            }
        }
    }
}
