using CustomerApp.Services;
using CustomerApp.Views;
using AsyncAwaitBestPractices.MVVM;


#if IOS
using CustomerApp.iOS.Effects;
#endif
using UXDivers.Grial;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;

namespace CustomerApp.Pages
{
    public partial class InterestedPage : ContentPage
    {
        private Entry interested_First_Name_Entry, interested_Last_Name, interested_Email_Address, interested_Phone_Number;
        private Button Interested_Submit_Button;

        private void InitializeComponent()
        {
            AutomationId = "InterestedPage";
            NavigationPage.SetTitleView(this, new LogoTitleView());

            var listingStack = new StackLayout
            {
                BackgroundColor = AppResource<Color>("BrandBlockBackgroundColor"),
                Orientation = StackOrientation.Vertical
            };
            Grid.SetRow(listingStack, 0);
            listingStack.SetBinding(BindableLayout.ItemsSourceProperty, "ListingCollection");
            BindableLayout.SetItemTemplate(listingStack, CreateListingItemTemplate());

            var headerLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = AppResource<string>("AppBoldFontFamily"),
                FontSize = 26,
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = AppResource<Color>("ChooseMarketBlue"),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            headerLabel.SetBinding(Label.TextProperty, Translate("WeAreHappyToHelp"));

            var separator = new BoxView
            {
                HeightRequest = 1,
                Color = Color.FromHex("#DBDBDB")
            };

            var firstNameEntry = CreateFormEntry("FirstName", "InterestedPageFirstName", "EnterYourFirstName", Keyboard.Default);
            firstNameEntry.Completed += handle_first_name_completed;

            var lastNameEntry = CreateFormEntry("LastName", "InterestedPageLastName", "EnterYourLastName", Keyboard.Default);
            lastNameEntry.Completed += handle_last_name_completed;

            var emailEntry = CreateFormEntry("Email", "InterestedPageEmail", "WhatIsTheBestEmailAddress", Keyboard.Email);
            emailEntry.Completed += handle_email_completed;

            var phoneEntry = CreateFormEntry("PhoneNumber", "InterestedPagePhoneNumber", "WhatIsAGoodPhoneNumber", Keyboard.Telephone);

            var submitButton = new Button
            {
                AutomationId = "InterestedPageSubmitButton",
                HeightRequest = 44,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                Style = AppResource<Style>("PrimaryActionButtonStyle"),
                BackgroundColor = AppResource<Color>("OPMonarchOrange")
            };
            submitButton.SetBinding(Button.TextProperty, Translate("StringContactMe"));
            submitButton.SetBinding(Button.CommandProperty, "SubmitCommand");

            var formStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Start,
                Padding = new Thickness(10),
                Spacing = 4,
                Children =
                {
                    headerLabel,
                    CreateNoteRow("OPMonarchOrange", "PleaseCompleteForm", null),
                    separator,
                    CreateFieldCaption("YourFirstName"),
                    CreateEntryRow(firstNameEntry, 0),
                    CreateFieldCaption("YourLastName"),
                    CreateEntryRow(lastNameEntry, 0),
                    CreateFieldCaption("YourEmailAddress"),
                    CreateEntryRow(emailEntry, 14),
                    CreateFieldCaption("YourPhoneNumber"),
                    CreateEntryRow(phoneEntry, 14),
                    CreateCheckboxRow("InterestedPageWorkingWithAgent", "WorkingWithRealtor",
                        "InterestedPageWorkingWithAgentCheckboxLabel", "StringInterestedWorkingWithAgent",
                        new Thickness(0, 30, 0, 10)),
                    CreateCheckboxRow("InterestedPageThinkingOfMakingOffer", "ThinkingOfMakingOffer",
                        "InterestedPageThinkingOfMakingOfferCheckboxLabel", "StringInterestedThinkingOfMakingOffer",
                        new Thickness(0, 10, 0, 10)),
                    CreateCheckboxRow("InterestedPageInterestedInSelling", "InterestedInSelling",
                        "InterestedPageInterestedInSellingCheckboxLabel", "StringInterestedInterestedInSelling",
                        new Thickness(0, 10, 0, 20)),
                    CreateNoteRow("OPLighterGreyBlue", "LegalTextRequestInformation", "InterestedLegalLabel"),
                    submitButton
                }
            };
            Grid.SetRow(formStack, 1);

            var layoutGrid = new Grid
            {
                Style = AppResource<Style>("ResponsiveLandscapeMarginStyle"),
                RowDefinitions =
                {
                    new RowDefinition { Height = new GridLength(350) },
                    new RowDefinition { Height = GridLength.Auto }
                },
                Children = { listingStack, formStack }
            };

            interested_First_Name_Entry = firstNameEntry;
            interested_Last_Name = lastNameEntry;
            interested_Email_Address = emailEntry;
            interested_Phone_Number = phoneEntry;
            Interested_Submit_Button = submitButton;

            Content = new ScrollView { Content = layoutGrid };
        }

        private static T AppResource<T>(string key)
        {
            // Platform-dependent resources (the font families) are stored as OnPlatform<T>.
            var value = Application.Current.Resources[key];
            return value is OnPlatform<T> onPlatform ? (T)onPlatform : (T)value;
        }

        private static BindingBase Translate(string key)
        {
            return ((IMarkupExtension<Binding>)new TranslateExtension { Key = key }).ProvideValue(null);
        }

        private static StackLayout CreateFieldCaption(string textKey)
        {
            var caption = new Label
            {
                TextColor = AppResource<Color>("OPLightGreyBlue"),
                FontAttributes = FontAttributes.Bold,
                FontFamily = AppResource<string>("AppBoldFontFamily"),
                Margin = new Thickness(0, 10, 0, 0),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            caption.SetBinding(Label.TextProperty, Translate(textKey));
            return new StackLayout { Children = { caption } };
        }

        private static Entry CreateFormEntry(string path, string automationId, string placeholderKey, Keyboard keyboard)
        {
            var entry = new Entry
            {
                AutomationId = automationId,
                VerticalOptions = LayoutOptions.Center,
                Style = AppResource<Style>("SingleLineEntryOPStyle"),
                Opacity = 0.8,
                FontSize = 14,
                HeightRequest = 38,
                Keyboard = keyboard,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                ReturnType = ReturnType.Next
            };
            entry.SetBinding(Entry.TextProperty, path, BindingMode.TwoWay);
            entry.SetBinding(Entry.PlaceholderProperty, Translate(placeholderKey));
            return entry;
        }

        private static StackLayout CreateEntryRow(Entry entry, double spacing)
        {
            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = spacing,
                Children = { entry }
            };
        }

        private static StackLayout CreateCheckboxRow(string checkboxId, string path, string labelId, string textKey, Thickness padding)
        {
            var checkbox = new Checkbox
            {
                AutomationId = checkboxId,
                HorizontalOptions = LayoutOptions.Start
            };
            checkbox.SetBinding(Checkbox.IsCheckedProperty, path, BindingMode.TwoWay);

            var label = new Label
            {
                Margin = new Thickness(5, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                AutomationId = labelId,
                VerticalOptions = LayoutOptions.Center
            };
            label.SetBinding(Label.TextProperty, Translate(textKey));

            return new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 14,
                Padding = padding,
                Children = { checkbox, label }
            };
        }

        private static StackLayout CreateNoteRow(string barColorKey, string textKey, string automationId)
        {
            var bar = new BoxView
            {
                Color = AppResource<Color>(barColorKey),
                WidthRequest = 5,
                HeightRequest = 30,
                HorizontalOptions = LayoutOptions.Start
            };

            var note = new Label
            {
                Margin = new Thickness(5, 5),
                Padding = new Thickness(7, 0, 0, 0),
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalOptions = LayoutOptions.End
            };
            if (automationId != null)
            {
                note.AutomationId = automationId;
            }
            note.SetBinding(Label.TextProperty, Translate(textKey));

            return new StackLayout
            {
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                Padding = new Thickness(0, 10, 0, 15),
                Children = { bar, note }
            };
        }
    }
}
