/*
 * Sets up the search screen by loading its XAML, binding a new SearchPageViewModel, filling the
 * bottom tab layout for the search tab, and building padded listing item templates.
 */
namespace CustomerApp.Pages
{
	using CustomerApp.CommonStates;
	using CustomerApp.ViewModels;
	using CustomerApp.Views;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SearchPage : ContentPage
	{
		public SearchPage()
		{
			// This must run first because it creates BottomTabBindableLayout, which is used below.
			InitializeComponent();
			BindingContext = new SearchPageViewModel();
			BottomTabBindableLayout.ItemsSource = ItemsFor(BottomTab.Search);
		}

		private static DataTemplate CreateListingItemTemplate()
		{
			return new DataTemplate(() =>
			{
				var layout = new StackLayout();
				layout.Children.Add(new ListingView
				{
					Padding = new Thickness(6, 3, 6, 3)
				});
				return layout;
			});
		}
	}
}
