/*
 * Reusable view that shows one listing summary and exposes the listing and a tap command as
 * bindable properties for its XAML to bind to.
 */
using System.Windows.Input;
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using CustomerApp.Common.Models.Listings;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NearbyHomeView : ContentView
    {
        /// <summary>
        /// Registered with no default value, so ListingEntity stays null until a listing is set or
        /// bound.
        /// </summary>
        public static readonly BindableProperty ListingEntityProperty = BindableProperty.Create(nameof(ListingEntity), typeof(ListingSummary), typeof(NearbyHomeView));

        public ListingSummary ListingEntity
        {
            get => (ListingSummary)GetValue(ListingEntityProperty);
            set
            {
                // Assigning the same listing again skips SetValue and the extra notification;
                // bindings call SetValue directly, so they never reach this check.
                if (Equals(ListingEntity, value))
                {
                    return;
                }

                SetValue(ListingEntityProperty, value);
                OnPropertyChanged(nameof(ListingEntity));
            }
        }
        
        /// <summary>
        /// Registered with the type Command even though the wrapper exposes ICommand, so an
        /// assigned value must be a Command to pass the bindable property's type check.
        /// </summary>
        public static readonly BindableProperty OnTapCommandProperty = BindableProperty.Create(nameof(OnTapCommand), typeof(Command), typeof(NearbyHomeView));

        public ICommand OnTapCommand
        {
            get => (ICommand)GetValue(OnTapCommandProperty);
            set
            {
                if (Equals(OnTapCommand, value))
                {
                    return;
                }

                SetValue(OnTapCommandProperty, value);
                OnPropertyChanged(nameof(OnTapCommand));
            }
        }

        public NearbyHomeView()
        {
            InitializeComponent();
        }
    }
}
