/*
 * Runs a three-slide identity-verification intro carousel. Init keeps the incoming
 * VerifyIdentificationData when the argument is one, then builds the three slides. Each slide has
 * a graphic file name, a localized title and a description with bold spans. MoveForwardCommand
 * moves through the slides by sending "VerifyIdentityInfoMoveTo" with the target index and
 * recording that index in CurrentCarouselPage. On the last slide it navigates to
 * VerifyIdentificationViewModel instead and hands on the stored data.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using CustomerApp.Common.Models.InstantAccess;
using CustomerApp.Resx;
using Xamarin.Forms;

namespace CustomerApp.ViewModels
{
    public class VerifyIdentificationInfoViewModel : BaseViewModel
    {
        public VerifyIdentificationInfoViewModel()
        {
            MoveForwardCommand = new Command(ExecuteMoveForwardCommand);
        }

        #region Bindable Fields

        /// <summary>
        /// Index of the current slide, from 0 to 2. It starts at 0, so the first forward press
        /// targets slide 1.
        /// </summary>
        int _currentCarouselPage;
        List<VerifyIdentificationInfoData> _itemCollection;
        VerifyIdentificationData _verifyIdentificationData;
        #endregion Bindable Fields

        #region Properties

        /// <summary>
        /// This is private, so within this class only ExecuteMoveForwardCommand changes it. The
        /// view learns of moves through the message, not through this property.
        /// </summary>
        int CurrentCarouselPage
        {
            get => _currentCarouselPage;
            set
            {
                if (_currentCarouselPage == value)
                    return;

                _currentCarouselPage = value;
                RaisePropertyChanged();
            }
        }

        public List<VerifyIdentificationInfoData> ItemCollection
        {
            get => _itemCollection;
            set
            {
                // List<T> compares by reference, so only assigning a different list instance
                // raises a change. Calling Add on the current list raises nothing here.
                if (Equals(ItemCollection, value))
                    return;

                _itemCollection = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Held only so it can be passed to the next page from the last slide. It stays null if
        /// Init received anything else.
        /// </summary>
        VerifyIdentificationData VerifyIdentificationData
        {
            get => _verifyIdentificationData;
            set
            {
                if (Equals(_verifyIdentificationData, value))
                    return;

                _verifyIdentificationData = value;
                RaisePropertyChanged();
            }
        }

        #endregion Properties

        #region Commands

        public ICommand MoveForwardCommand { get; }

        #endregion Commands

        #region Init

        public override void Init(object initData)
        {
            base.Init(initData);

            // A null or different initData leaves the previous value, which is null on a fresh
            // instance. The slides still load below either way.
            if (initData is VerifyIdentificationData verifyIdentificationData)
            {
                VerifyIdentificationData = verifyIdentificationData;
            }

            LoadData();
        }

        #endregion Init

        #region Private Methods

        void ExecuteMoveForwardCommand()
        {
            // Trace from 0: the first press sends 1 and sets 1, and the second sends 2 and sets 2.
            // The third press navigates and leaves the index at 2, so every later press navigates
            // again. Values outside 0 to 2 do nothing.
            switch (CurrentCarouselPage)
            {
                case 0:
                    MessagingService.SendMessage(message: "VerifyIdentityInfoMoveTo", value: 1);
                    CurrentCarouselPage = 1;
                    break;
                case 1:
                    MessagingService.SendMessage(message: "VerifyIdentityInfoMoveTo", value: 2);
                    CurrentCarouselPage = 2;
                    break;
                case 2:
                    _NavigationService.GoToPage<VerifyIdentificationViewModel>(VerifyIdentificationData, false);
                    break;
            }
        }

        /// <summary>
        /// Rebuilds ItemCollection from scratch on each call by replacing the list, not appending
        /// to it.
        /// </summary>
        void LoadData()
        {
            var slide1 = new FormattedString();
            slide1.Spans.Add(new Span { Text = AppResources.VerifyIdentificationInfoPageSlide1Line1 });
            // The line breaks are their own spans so that bold applies only to the middle line's
            // span.
            slide1.Spans.Add(new Span { Text = "\n" });
            slide1.Spans.Add(new Span { FontAttributes = Xamarin.Forms.FontAttributes.Bold, Text = AppResources.VerifyIdentificationInfoPageSlide1Line2 });
            slide1.Spans.Add(new Span { Text = "\n" });
            slide1.Spans.Add(new Span { Text = AppResources.VerifyIdentificationInfoPageSlide1Line3 });

            var slide2 = new FormattedString();
            slide2.Spans.Add(new Span { Text = AppResources.VerifyIdentificationInfoPageSlide2Line1 });
            slide2.Spans.Add(new Span { Text = "\n" });
            slide2.Spans.Add(new Span { Text = AppResources.VerifyIdentificationInfoPageSlide2Line2Part1 });
            slide2.Spans.Add(new Span { FontAttributes = Xamarin.Forms.FontAttributes.Bold, Text = AppResources.VerifyIdentificationInfoPageSlide2Line2Part2 });
            // The period and the line break share one span, ending the sentence whose bold part is
            // the span before.
            slide2.Spans.Add(new Span { Text = ".\n" });
            slide2.Spans.Add(new Span { Text = AppResources.VerifyIdentificationInfoPageSlide2Line3 });

            var slide3 = new FormattedString();
            slide3.Spans.Add(new Span { Text = AppResources.VerifyIdentificationInfoPageSlide3Line1 });
            slide3.Spans.Add(new Span { Text = "\n" });
            slide3.Spans.Add(new Span { FontAttributes = Xamarin.Forms.FontAttributes.Bold, Text = AppResources.VerifyIdentificationInfoPageSlide3Line2 });
            slide3.Spans.Add(new Span { Text = "\n" });
            slide3.Spans.Add(new Span { Text = AppResources.VerifyIdentificationInfoPageSlide3Line3Part1 });
            slide3.Spans.Add(new Span { FontAttributes = Xamarin.Forms.FontAttributes.Bold, Text = AppResources.VerifyIdentificationInfoPageSlide3Line3Part2 });
            slide3.Spans.Add(new Span { Text = "." });

            // The order of the Adds is the slide order, matching indexes 0, 1 and 2 in
            // ExecuteMoveForwardCommand.
            ItemCollection = new List<VerifyIdentificationInfoData>();
            ItemCollection.Add(new VerifyIdentificationInfoData
            {
                PageGraphic = "house.svg",
                PageTitle = AppResources.VerifyIdentificationInfoPageSlide1Title,
                PageFormattedDescription = slide1
            });
            ItemCollection.Add(new VerifyIdentificationInfoData
            {
                PageGraphic = "shield.svg",
                PageTitle = AppResources.VerifyIdentificationInfoPageSlide2Title,
                PageFormattedDescription = slide2
            });
            ItemCollection.Add(new VerifyIdentificationInfoData
            {
                PageGraphic = "key.svg",
                PageTitle = AppResources.VerifyIdentificationInfoPageSlide3Title,
                PageFormattedDescription = slide3
            });
        }

        #endregion Private Methods
    }

    /// <summary>
    /// Item for one slide. PageGraphic holds an image file name, and PageFormattedDescription
    /// carries the per-span bold formatting.
    /// </summary>
    public class VerifyIdentificationInfoData
    {
        public string PageGraphic { get; set; }
        public string PageTitle { get; set; }
        public FormattedString PageFormattedDescription { get; set; }
    }
}
