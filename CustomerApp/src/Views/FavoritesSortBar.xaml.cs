/*
 * Exposes a sort command and the current sort label as bindable properties, so a parent page can
 * bind them and the XAML layout, loaded by the constructor, can bind to them in turn. Each CLR
 * setter skips unchanged values before writing the store and raising notification.
 */
using System;
using AsyncAwaitBestPractices.MVVM;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FavoritesSortBar : ContentView
    {
        /// <summary>
        /// Defaults to null, so the bar has no command until one is bound.
        /// </summary>
        public static readonly BindableProperty FavoritesChangeSortCommandProperty = BindableProperty.Create(nameof(FavoritesChangeSortCommand), typeof(AsyncCommand), typeof(FavoritesSortBar), null, BindingMode.TwoWay);
        public static readonly BindableProperty FavoritesCurrentSortLabelProperty = BindableProperty.Create(nameof(FavoritesCurrentSortLabel), typeof(string), typeof(FavoritesSortBar), string.Empty, BindingMode.TwoWay);

        public FavoritesSortBar()
        {
            InitializeComponent();
        }

        public IAsyncCommand FavoritesChangeSortCommand
        {
            get => (IAsyncCommand)GetValue(FavoritesChangeSortCommandProperty);
            set
            {
                // An equal value returns early, so reassigning the same command raises no second
                // notification.
                if (object.Equals(FavoritesChangeSortCommand, value))
                {
                    return;
                }
                SetValue(FavoritesChangeSortCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public string FavoritesCurrentSortLabel
        {
            get => (string)GetValue(FavoritesCurrentSortLabelProperty);
            set
            {
                // The ordinal comparison is case-sensitive, so changing "Name" to "name" still
                // counts as a change and is stored.
                if (string.Equals(FavoritesCurrentSortLabel, value, StringComparison.Ordinal))
                {
                    return;
                }
                SetValue(FavoritesCurrentSortLabelProperty, value);
                OnPropertyChanged();
            }
        }
    }
}
