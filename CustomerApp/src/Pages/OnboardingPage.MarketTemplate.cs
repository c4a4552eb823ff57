/*
 * Loads the page's XAML at runtime, wires its named elements to fields, and builds a list-cell
 * template that shows each item as a large centered label. The label's color comes from a lookup
 * that checks the page's resources before the application's and yields null when neither has the
 * key.
 */
using System.Runtime.CompilerServices;
using CustomerApp.Common.Constants;
using CustomerApp.Helpers;
using FFImageLoading.Svg.Forms;
using PanCardView;
using PanCardView.Controls;
using Xamanimation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CustomerApp.Pages
{
    public partial class OnboardingPage
    {
    	private void __InitComponentRuntime()
    	{
    		// Loading must come first, because names are registered while the XAML loads and
    		// earlier lookups would find nothing.
    		global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::CustomerApp.Pages.OnboardingPage));
    		CarouselView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::PanCardView.CarouselView>((global::Xamarin.Forms.Element)this, "CarouselView");
    		ScrollView = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>((global::Xamarin.Forms.Element)this, "ScrollView");
    		ScrollViewIA = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ScrollView>((global::Xamarin.Forms.Element)this, "ScrollViewIA");
    		toast = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::CustomerApp.Views.Toast>((global::Xamarin.Forms.Element)this, "toast");
    	}

    	private DataTemplate CreateMarketTemplate()
    	{
    		// The factory runs for each cell created, so each cell gets its own label and layout.
    		return new DataTemplate(() =>
    		{
    			var label = new Label
    			{
    				FontSize = 22
    			};
    			// Binding to "." uses the item itself as the text.
    			label.SetBinding(Label.TextProperty, new Binding("."));
    			label.TextColor = (Color)FindPageResource("ChooseMarketBlue");

    			var layout = new StackLayout
    			{
    				HorizontalOptions = LayoutOptions.CenterAndExpand,
    				VerticalOptions = LayoutOptions.CenterAndExpand
    			};
    			layout.Children.Add(label);

    			return new ViewCell
    			{
    				View = layout
    			};
    		});
    	}

    	private object FindPageResource(string key)
    	{
    		// Page resources win over application resources that use the same key.
    		if (Resources != null && Resources.TryGetValue(key, out var value))
    		{
    			return value;
    		}
    		if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
    		{
    			return value;
    		}
    		return null;
    	}
    }
}
