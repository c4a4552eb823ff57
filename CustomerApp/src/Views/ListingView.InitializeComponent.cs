/*
 * Builds a listing card in code: an image row with overlay buttons for favorite, directions, open
 * house and instant access, and a details row of labels bound to the binding context. Its static
 * resources are looked up locally first, then app-wide.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using CardView = UXDivers.Grial.CardView;
using SvgCachedImage = FFImageLoading.Svg.Forms.SvgCachedImage;

namespace CustomerApp.Views {
    public partial class ListingView : ContentView {

        private ListingView listingView;

        private void InitializeComponent() {
            var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);
            nameScope.RegisterName("listingView", this);
            if (StyleId == null)
                StyleId = "listingView";
            listingView = this;

            AutomationId = "ListingViewCell";
            Resources.Add("True", true);
            Resources.Add("False", false);

            var cardView = new CardView();
            cardView.AutomationId = "ListingViewCellCardView";
            cardView.SetValue(CardView.CornerRadiusProperty, 5d);
            cardView.SetValue(CardView.RowSpacingProperty, 2d);
            cardView.VerticalOptions = LayoutOptions.Fill;
            cardView.RowDefinitions.Add(new RowDefinition { Height = new GridLength(240) });
            cardView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var image = new SvgCachedImage();
            image.Aspect = Aspect.AspectFill;
            image.DownsampleToViewSize = true;
            image.AutomationId = "ListingViewCellImage";
            image.BackgroundColor = (Color)FindStaticResource("OPReallyDarkBlue");
            image.SetBinding(SvgCachedImage.SourceProperty, "DefaultImage");
            cardView.Children.Add(image);

            var favoriteButton = new Button();
            Grid.SetRow(favoriteButton, 0);
            favoriteButton.SetBinding(Button.CommandProperty, "FavoriteTapped");
            favoriteButton.SetBinding(VisualElement.StyleProperty, new Binding("IsFavorite",
                converter: (IValueConverter)FindStaticResource("FavoritesConverter"),
                converterParameter: FindStaticResource("True")));
            favoriteButton.BackgroundColor = new Color(1d, 1d, 1d, 0.6000000238418579);
            favoriteButton.SetDynamicResource(Button.TextColorProperty, "OPMonarchOrange");
            favoriteButton.CornerRadius = 10;
            favoriteButton.Padding = new Thickness(8d);
            favoriteButton.Margin = new Thickness(10d);
            favoriteButton.HorizontalOptions = LayoutOptions.End;
            favoriteButton.VerticalOptions = LayoutOptions.Start;
            favoriteButton.WidthRequest = PlatformButtonWidth();
            cardView.Children.Add(favoriteButton);

            var directionsButton = new Button();
            Grid.SetRow(directionsButton, 0);
            directionsButton.SetBinding(Button.CommandProperty, "DirectionsTappedCommand");
            directionsButton.SetBinding(Button.CommandParameterProperty, ".");
            directionsButton.Style = (Style)FindStaticResource("DirectionsButtonListingView");
            directionsButton.BackgroundColor = new Color(1d, 1d, 1d, 0.6000000238418579);
            directionsButton.HorizontalOptions = LayoutOptions.End;
            directionsButton.VerticalOptions = LayoutOptions.Start;
            directionsButton.WidthRequest = PlatformButtonWidth();
            cardView.Children.Add(directionsButton);

            var openHouseButton = new Button();
            openHouseButton.Margin = new Thickness(12d, 12d);
            openHouseButton.Padding = new Thickness(6d);
            openHouseButton.CornerRadius = 11;
            openHouseButton.AutomationId = "ListingViewCellOpenHouseLabel";
            openHouseButton.FontAttributes = FontAttributes.Bold;
            openHouseButton.FontSize = 14;
            openHouseButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenHouseLabel",
                converter: (IValueConverter)FindStaticResource("IsNotNullConverter")));
            openHouseButton.Style = (Style)FindStaticResource("PrimaryActionInstantAccessButtonStyle");
            openHouseButton.SetBinding(Button.TextProperty, new Binding("BindingContext.OpenHouseLabel", source: this));
            openHouseButton.HorizontalOptions = LayoutOptions.Start;
            openHouseButton.VerticalOptions = LayoutOptions.Start;
            var openHouseTrigger = new MultiTrigger(typeof(Button));
            openHouseTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("HasOpenHouse"), Value = "True" });
            openHouseTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("HideOpenHomeBanner", source: this), Value = "False" });
            openHouseTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            openHouseButton.Triggers.Add(openHouseTrigger);
            cardView.Children.Add(openHouseButton);

            var instantAccessButton = new Button();
            instantAccessButton.Padding = new Thickness(6d);
            instantAccessButton.Margin = new Thickness(12d, 12d);
            instantAccessButton.AutomationId = "ListingViewCellInstantAccessButton";
            instantAccessButton.FontAttributes = FontAttributes.Bold;
            instantAccessButton.FontSize = 14;
            instantAccessButton.CornerRadius = 11;
            instantAccessButton.Style = (Style)FindStaticResource("PrimaryActionInstantAccessButtonStyle");
            instantAccessButton.Text = "Instant Access";
            instantAccessButton.HorizontalOptions = LayoutOptions.End;
            instantAccessButton.VerticalOptions = LayoutOptions.End;
            instantAccessButton.IsVisible = false;
            var instantAccessTrigger = new MultiTrigger(typeof(Button));
            instantAccessTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("IsInstantAccess"), Value = "True" });
            instantAccessTrigger.Conditions.Add(new BindingCondition { Binding = new Binding("HideInstantAccessBanner", source: this), Value = "False" });
            instantAccessTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = true });
            instantAccessButton.Triggers.Add(instantAccessTrigger);
            cardView.Children.Add(instantAccessButton);

            var detailsLayout = new StackLayout();
            Grid.SetRow(detailsLayout, 1);
            detailsLayout.Padding = new Thickness(12d);
            detailsLayout.VerticalOptions = LayoutOptions.EndAndExpand;

            var summaryLayout = new StackLayout();
            summaryLayout.Margin = new Thickness(0d);
            summaryLayout.Padding = new Thickness(0d);
            summaryLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            summaryLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            var priceRow = new StackLayout();
            priceRow.Orientation = StackOrientation.Horizontal;
            priceRow.HorizontalOptions = LayoutOptions.FillAndExpand;

            var priceLabel = new Label();
            priceLabel.AutomationId = "ListingViewCellListPriceLabel";
            priceLabel.Style = (Style)FindStaticResource("LabelBoldStyle");
            priceLabel.FontSize = 24;
            priceLabel.Padding = new Thickness(0d, 2d, 0d, 0d);
            priceLabel.LineBreakMode = LineBreakMode.TailTruncation;
            priceLabel.SetBinding(Label.TextProperty, "FormattedListPrice");
            priceLabel.SetDynamicResource(Label.TextColorProperty, "OpOtherBlue");
            priceLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            priceLabel.VerticalOptions = LayoutOptions.Start;
            priceRow.Children.Add(priceLabel);

            var statusColumn = new StackLayout();
            statusColumn.Orientation = StackOrientation.Vertical;
            statusColumn.HorizontalOptions = LayoutOptions.CenterAndExpand;
            statusColumn.Spacing = 0d;
            statusColumn.Padding = new Thickness(10d, 0d, 0d, 0d);

            var statusRow = new StackLayout();
            statusRow.Orientation = StackOrientation.Horizontal;
            statusRow.Spacing = 5d;
            statusRow.HorizontalOptions = LayoutOptions.FillAndExpand;
            statusRow.VerticalOptions = LayoutOptions.FillAndExpand;

            var statusLabel = new Label();
            statusLabel.AutomationId = "";
            statusLabel.FontAttributes = FontAttributes.Bold;
            statusLabel.FontSize = 14;
            statusLabel.SetBinding(Label.TextProperty, "FormattedStatus");
            statusLabel.TextColor = (Color)FindStaticResource("OPReallyDarkBlue");
            statusLabel.Style = (Style)FindStaticResource("LabelBoldStyle");
            statusLabel.LineBreakMode = LineBreakMode.TailTruncation;
            statusLabel.VerticalTextAlignment = TextAlignment.Center;
            statusLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            statusRow.Children.Add(statusLabel);

            var ownHomeLabel = new Label();
            ownHomeLabel.FontAttributes = FontAttributes.Bold;
            ownHomeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLanvilioHome");
            ownHomeLabel.FontSize = 12;
            ownHomeLabel.Text = "by Lanvilio";
            ownHomeLabel.SetDynamicResource(Label.TextColorProperty, "OPMonarchOrange");
            ownHomeLabel.LineBreakMode = LineBreakMode.TailTruncation;
            ownHomeLabel.VerticalTextAlignment = TextAlignment.Center;
            ownHomeLabel.HorizontalOptions = LayoutOptions.End;
            statusRow.Children.Add(ownHomeLabel);
            statusColumn.Children.Add(statusRow);

            var timeOnMarketLabel = new Label();
            timeOnMarketLabel.AutomationId = "";
            timeOnMarketLabel.FontSize = 12;
            timeOnMarketLabel.HorizontalTextAlignment = TextAlignment.Center;
            timeOnMarketLabel.SetBinding(Label.TextProperty, "ListedTimeOnMarket");
            timeOnMarketLabel.TextColor = (Color)FindStaticResource("OPReallyDarkBlue");
            timeOnMarketLabel.VerticalTextAlignment = TextAlignment.Center;
            timeOnMarketLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            statusColumn.Children.Add(timeOnMarketLabel);
            priceRow.Children.Add(statusColumn);
            summaryLayout.Children.Add(priceRow);
            detailsLayout.Children.Add(summaryLayout);

            var roomsRow = new StackLayout();
            roomsRow.Orientation = StackOrientation.Horizontal;
            roomsRow.Padding = new Thickness(0d, 2d, 0d, 0d);
            roomsRow.VerticalOptions = LayoutOptions.CenterAndExpand;

            var bedroomsLabel = new Label();
            bedroomsLabel.AutomationId = "ListingViewCellBedroomsLabel";
            bedroomsLabel.FontAttributes = FontAttributes.Bold;
            bedroomsLabel.FontSize = 14;
            bedroomsLabel.HorizontalTextAlignment = TextAlignment.Center;
            bedroomsLabel.SetBinding(Label.TextProperty, new Binding("FormattedBedrooms", stringFormat: "{0} |"));
            bedroomsLabel.TextColor = (Color)FindStaticResource("OPReallyDarkBlue");
            bedroomsLabel.Style = (Style)FindStaticResource("LabelBoldStyle");
            bedroomsLabel.VerticalTextAlignment = TextAlignment.Center;
            bedroomsLabel.HorizontalOptions = LayoutOptions.Start;
            roomsRow.Children.Add(bedroomsLabel);

            var bathroomsLabel = new Label();
            bathroomsLabel.AutomationId = "ListingViewCellBathroomsLabel";
            bathroomsLabel.FontAttributes = FontAttributes.Bold;
            bathroomsLabel.FontSize = 14;
            bathroomsLabel.HorizontalTextAlignment = TextAlignment.Center;
            bathroomsLabel.SetBinding(Label.TextProperty, new Binding("FormattedBathrooms", stringFormat: "{0} |"));
            bathroomsLabel.TextColor = (Color)FindStaticResource("OPReallyDarkBlue");
            bathroomsLabel.Style = (Style)FindStaticResource("LabelBoldStyle");
            bathroomsLabel.VerticalTextAlignment = TextAlignment.Center;
            bathroomsLabel.HorizontalOptions = LayoutOptions.Center;
            roomsRow.Children.Add(bathroomsLabel);

            var squareFootageLabel = new Label();
            squareFootageLabel.AutomationId = "ListingViewCellSquarFootageLabel";
            squareFootageLabel.FontAttributes = FontAttributes.Bold;
            squareFootageLabel.FontSize = 14;
            squareFootageLabel.HorizontalTextAlignment = TextAlignment.Center;
            squareFootageLabel.SetBinding(Label.TextProperty, "FormattedSqFootage");
            squareFootageLabel.TextColor = (Color)FindStaticResource("OPReallyDarkBlue");
            squareFootageLabel.Style = (Style)FindStaticResource("LabelBoldStyle");
            squareFootageLabel.VerticalTextAlignment = TextAlignment.Center;
            squareFootageLabel.HorizontalOptions = LayoutOptions.End;
            roomsRow.Children.Add(squareFootageLabel);
            detailsLayout.Children.Add(roomsRow);

            var addressLayout = new StackLayout();
            addressLayout.Orientation = StackOrientation.Horizontal;
            addressLayout.VerticalOptions = LayoutOptions.End;
            addressLayout.Padding = new Thickness(0d, 0d, 0d, 10d);
            addressLayout.HorizontalOptions = LayoutOptions.StartAndExpand;

            var streetAddressLabel = new Label();
            streetAddressLabel.Margin = new Thickness(0d, 0d, 0d, -6d);
            streetAddressLabel.AutomationId = "ListingViewCellStreetAddressLabel";
            streetAddressLabel.FontSize = 14;
            streetAddressLabel.SetBinding(Label.TextProperty, "Address");
            streetAddressLabel.LineBreakMode = LineBreakMode.TailTruncation;
            streetAddressLabel.SetDynamicResource(Label.TextColorProperty, "OPReallyDarkBlue");
            streetAddressLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            addressLayout.Children.Add(streetAddressLabel);

            var cityStateZipLabel = new Label();
            Grid.SetRow(cityStateZipLabel, 1);
            Grid.SetColumn(cityStateZipLabel, 0);
            cityStateZipLabel.Margin = new Thickness(0d, 0d, 0d, -6d);
            cityStateZipLabel.AutomationId = "ListingViewCellCityStateZipLabel";
            cityStateZipLabel.FontSize = 14;
            cityStateZipLabel.SetBinding(Label.TextProperty, "CityStateZip");
            cityStateZipLabel.SetDynamicResource(Label.TextColorProperty, "OPGrayishBlue");
            addressLayout.Children.Add(cityStateZipLabel);
            detailsLayout.Children.Add(addressLayout);

            cardView.Children.Add(detailsLayout);
            Content = cardView;
        }

        private object FindStaticResource(string key) {
            // Entries in the view's own dictionary, such as "True" and "False", take precedence
            // over the application's.
            if (Resources.TryGetValue(key, out var value))
                return value;
            return Application.Current.Resources[key];
        }

        private static double PlatformButtonWidth() {
            var width = new OnPlatform<double>();
            width.Platforms.Add(new On { Platform = new List<string> { "Android" }, Value = 42d });
            width.Platforms.Add(new On { Platform = new List<string> { "iOS" }, Value = 42d });
            // The implicit conversion to double picks the running platform's value, 42 on both
            // Android and iOS.
            return width;
        }
    }
}
