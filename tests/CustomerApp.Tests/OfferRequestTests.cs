/*
 * Exercises the account tab's offer request screens on the simulated phone against requests seeded
 * for the test buyer, plus two direct checks of renewal storage and status grouping. OpenRequest
 * signs in, opens the request list and taps one row. Details reads a request straight from the
 * customer API service so a test can confirm what the backend holds after a UI action. Calls,
 * mail, browser and camera actions are checked through Phone.Opened, which records them in order
 * as strings with a prefix for each kind.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CustomerApp.Common.Interfaces;
using CustomerApp.Common.Models;
using CustomerApp.ViewModels;
using FreshMvvmExtended;
using Xunit;

namespace CustomerApp.Tests
{
    /// <summary>
    /// J25-J31: the offer requests of the account tab, their details, renewal, the offer on the
    /// web, the consultants, the home photos, requesting an offer and the customer portal.
    /// </summary>
    public class OfferRequestTests : PhoneTest
    {
        // Seeded for buyer@example.com: Active at NewRequest (one kitchen-flooring picture), and
        // Expired at OfferSent with both consultants.
        const string NewRequestKey = "3f6c2a9e-1b7d-4c52-9a0e-7d1f5b8c2e41";
        const string ExpiredKey = "8b2d4f10-6e3a-4a8c-b5d9-0c7e1a2f9d63";

        /// <summary>
        /// Runs the async call on the thread pool and blocks for its result, so the call's own
        /// awaits don't depend on the test thread; GetResult rethrows the original exception rather
        /// than an AggregateException.
        /// </summary>
        static T Run<T>(Func<Task<T>> call) => Task.Run(call).GetAwaiter().GetResult();

        static OfferRequestDetails Details(string key) => Run(() => FreshIOC.Container.Resolve<ICustomerApiService>().LoadRequestDetailsAsync(key));

        /// <summary>Signed in, opens the account tab's offer requests, then request <paramref name="index"/>.</summary>
        void OpenRequest(int index, string address)
        {
            StartOnTabs();
            SignIn();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPageRequestedPurchaseOffers");
            Phone.Tap("AccountOverviewPageRequestedPurchaseOffers");
            Phone.WaitFor("OfferRequestListPageListView");
            // The row index follows the seeded order: 0 opens the new request and 1 the expired
            // one.
            Phone.Tap("OfferRequestListPageListView", index);
            // Waiting for the given text confirms the details page of the right request has loaded
            // before Settle.
            Phone.WaitFor(address);
            Settle();
        }

        [Fact]
        public void J25_TheAccountTabListsTheRequestsByStatus_TheDetailsShowStatusFactsTimelineAndConsultants()
        {
            StartOnTabs();
            SignIn();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPageRequestedPurchaseOffers");
            Phone.Tap("AccountOverviewPageRequestedPurchaseOffers");
            var texts = Phone.WaitFor("OfferRequestListPageListView").Items.Select(item => item.Text).ToList();
            // Finds the position of each expected text; -1 means it is missing, and ascending
            // positions prove the order, for example the Active group before its address and both
            // before Expired.
            var shownInOrder = new[] { "Active", "2417 E Earll Dr", "Waiting on pictures", "Expired", "815 W Mariposa St" }.Select(text => texts.IndexOf(text)).ToList();
            Assert.DoesNotContain(-1, shownInOrder);
            Assert.Equal(shownInOrder.OrderBy(index => index), shownInOrder);

            Phone.Tap("OfferRequestListPageListView", 1);
            var screen = Phone.WaitFor("Sam Ortiz");
            foreach (var shown in new[] { "815 W Mariposa St", "Phoenix, AZ 85013", "Expired", "Bedrooms: 3", "Bathrooms: 1.5", "Offer sent", "Offer expired", "Casey Nguyen", "Renew Offer" })
            {
                Assert.Contains(screen.Items, item => item.Text == shown);
            }

            // The expired request offers neither a photo upload nor View Offer.
            Assert.DoesNotContain(screen.Items, item => item.AutomationId == "UploadPhotosButton" || item.Text == "View Offer");
        }

        [Fact]
        public void J26_RenewingTheExpiredOffer_ShowsRenewalRequested_AndTheOfferIsActiveAgain()
        {
            OpenRequest(1, "Renew Offer");
            Phone.Tap("Renew Offer");
            Phone.WaitFor("Offer renewal submitted. Check back shortly for next steps.");
            Phone.Tap("PopupDialogAlertPageCancelButton");
            // The Note of "disabled" shows the Renewal Requested button can't be tapped again.
            Assert.Contains(Phone.WaitFor("Renewal Requested").Items, item => item.Text == "Renewal Requested" && item.Note == "disabled");
            // After the renewal, the backend no longer reports the offer as expired.
            Assert.False(Details(ExpiredKey).Expired);

            Phone.Back();
            // Reopening the request reloads its details, which now show the offer as renewed with
            // View Offer in place of the renewal buttons.
            Phone.Tap("OfferRequestListPageListView", 1);
            var screen = Phone.WaitFor("Offer renewed");
            Assert.Contains(screen.Items, item => item.Text == "View Offer");
            Assert.DoesNotContain(screen.Items, item => item.Text == "Renew Offer" || item.Text == "Renewal Requested");
        }

        [Fact]
        public void J27_ViewOffer_OpensTheOfferOnTheSellSite()
        {
            OpenRequest(0, "View Offer");
            Phone.Tap("View Offer");
            Settle();
            // Opened records the browser URL, which ends with the request key.
            Assert.Equal("browser: https://sell.customerapp.example/offer/" + NewRequestKey, Phone.Opened.Last());
        }

        [Fact]
        public void J28_TheConsultantsButtons_CallMailAndScheduleEachConsultant()
        {
            OpenRequest(1, "Sam Ortiz");
            foreach (var button in new[] { "CallHomeOwnerConsultant", "EmailHomeOwnerConsultant", "ScheduleHomeOwnerConsultant", "CallHomeMarketingConsultant", "EmailHomeMarketingConsultant", "ScheduleHomeMarketingConsultant" })
            {
                Phone.Tap(button);
            }

            Settle();
            // TakeLast(6) gives the six actions in tap order: dialler, mail and schedule link for
            // each of the two consultants.
            Assert.Equal(new[]
            {
                "dialler: 16025550140", "mail: mailto:sam.ortiz@example.com", "browser: https://schedule.example.com/sam-ortiz",
                "dialler: 16025550177", "mail: mailto:casey.nguyen@example.com", "browser: https://schedule.example.com/casey-nguyen",
            }, Phone.Opened.TakeLast(6));
        }

        [Fact]
        public void J29_APhotoTakenForACategory_IsUploadedAndShowsInThatCategorysGallery()
        {
            OpenRequest(0, "UploadPhotosButton");
            Phone.Tap("UploadPhotosButton");
            Phone.WaitFor("PhotoCategoryList");
            Phone.Tap("PhotoCategoryList", 0);
            Phone.WaitFor("Kitchen Flooring");
            Phone.Tap("AddPhotosPageAddPhotosButton");
            // Answering the action sheet with Camera makes the phone record a camera capture,
            // which the upload then uses.
            Phone.Answer("Camera");
            Settle();

            Assert.StartsWith("camera: ", Phone.Opened.Last());
            // The phone prints no pictures: the gallery is what the page's image grid is bound to.
            var page = Phone.Screen().Page;
            // The gallery is read on the main thread from the page's view model; 2 means the
            // seeded picture plus the new one.
            var gallery = Phone.MainThread.Invoke(() => ((PhotoUploadViewModel)page.BindingContext).Images.ToList());
            Assert.Equal(2, gallery.Count);
            // The uploaded URL holds the request key and the category's name prefix, and ends in
            // .jpg.
            Assert.Contains(gallery, url => url.Contains(NewRequestKey) && url.Contains("kitchenflooring____") && url.EndsWith(".jpg"));
            Assert.Equal(2, Details(NewRequestKey).Images.Length);

            Phone.Back();
            // Back on the category list, the category's count reflects the new photo.
            Assert.Contains(Phone.WaitFor("PhotoCategoryList").Items, item => item.Text == "2 Photos");
        }

        [Fact]
        public void J29_APendingImagesLinkWithAnUnknownKey_ReportsNoConnection_ACancelledPhotoUploadsNothing()
        {
            StartOnTabs();
            SignIn();
            // A key with no matching request brings up the large notification popup, which its
            // cancel button dismisses.
            Phone.Link("https://sell.customerapp.example/request-offer/00000000-0000-0000-0000-000000000000/pending-images");
            Phone.WaitFor("LargeNotificationPopupPageMessageLabel");
            Phone.Tap("LargeNotificationPopupPageCancelButton");
            Settle();

            Phone.Link($"https://sell.customerapp.example/request-offer/{NewRequestKey}/pending-images");
            Phone.WaitFor("Kitchen Cabinets");
            Phone.Tap("PhotoCategoryList", 1);
            Phone.WaitFor("AddPhotosPageAddPhotosButton");
            Phone.Tap("AddPhotosPageAddPhotosButton");
            // Cancelling the action sheet opens neither the camera nor the album, and the request
            // keeps its single seeded image.
            Phone.Answer("Cancel");
            Settle();

            Assert.DoesNotContain(Phone.Opened, opened => opened.StartsWith("camera") || opened.StartsWith("photo album"));
            Assert.Single(Details(NewRequestKey).Images);
        }

        [Fact]
        public void J30_J31_RequestAnOfferCarriesTheSignedInUsersDetails_ThePortalOpens()
        {
            StartOnTabs();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPageRequestAnOffer");
            Phone.Tap("AccountOverviewPageRequestAnOffer");
            Settle();
            // Signed out, the request link carries only the FromMobileApp flag.
            Assert.Equal("browser: https://sell.customerapp.example/request-offer?FromMobileApp=true", Phone.Opened.Last());

            Phone.Tab(0);
            SignIn();
            Phone.Tab(3);
            Phone.WaitFor("AccountOverviewPagePortalLinkButton");
            // Signed in, the same link also carries the user's name, phone number and email as
            // query parameters, and the portal button opens its own page.
            Phone.Tap("AccountOverviewPageRequestAnOffer");
            Phone.Tap("AccountOverviewPagePortalLinkButton");
            Settle();
            Assert.Equal(new[]
            {
                "browser: https://sell.customerapp.example/request-offer?FromMobileApp=true&FirstName=Alex&LastName=Rivera&PhoneNumber=6025550123&Email=buyer@example.com",
                "browser: https://portal.customerapp.example/",
            }, Phone.Opened.TakeLast(2));
        }

        [Fact]
        public void PendingRenewals_AreKeptWhileTheOfferStaysExpired_DroppedOnceItIsActiveOrExpiredAfterTheRequest_AndSurviveARestart()
        {
            StartOnTabs();
            var renewals = FreshIOC.Container.Resolve<IRenewals>();
            OfferRequestDetails Offer(bool expired, DateTime expiration) => new OfferRequestDetails
            {
                Key = ExpiredKey,
                Status = "Active",
                Expired = expired,
                ExpirationDateTime = expiration.ToString("o"),
                Request = new OfferRequestDetailsRequest { Key = ExpiredKey },
            };

            var expiredBefore = Offer(true, DateTime.UtcNow.AddDays(-3));
            // Saving a renewal for an offer that expired three days ago is accepted, and the
            // pending check keeps it.
            Assert.True(Run(() => renewals.SaveRenewalRequest(expiredBefore, true)));
            Assert.True(Run(() => renewals.UpdatePendingRenewalRequest(expiredBefore)));

            // The request is stored in the cache: a restarted app still shows it as pending.
            StartOnTabs();
            renewals = FreshIOC.Container.Resolve<IRenewals>();
            Assert.True(Run(() => renewals.UpdatePendingRenewalRequest(expiredBefore)));

            // An expiration three days ahead lies after the request, so the pending entry is
            // dropped and IsRequested turns false.
            Assert.False(Run(() => renewals.UpdatePendingRenewalRequest(Offer(true, DateTime.UtcNow.AddDays(3)))));
            Assert.False(renewals.IsRequested(expiredBefore));

            Run(() => renewals.SaveRenewalRequest(expiredBefore, true));
            // An offer that is no longer expired also drops the entry, leaving no stored renewals.
            Assert.False(Run(() => renewals.UpdatePendingRenewalRequest(Offer(false, DateTime.UtcNow.AddDays(7)))));
            Assert.Empty(renewals.GetRenewalRequests());
        }

        [Fact]
        public void StatusGroups_ClosedOrLostWinOverExpired_AndExpiredOverActive()
        {
            OfferRequestDetails Offer(string status, bool expired = false, bool lost = false) => new OfferRequestDetails { Status = status, Expired = expired, IsLost = lost };

            // Closed wins over expired, and a lost offer counts as Closed even with an Active
            // status; otherwise expired wins over Active.
            Assert.Equal("Closed", Offer("Closed", expired: true).StatusGroup);
            Assert.Equal("Closed", Offer("Active", expired: true, lost: true).StatusGroup);
            Assert.Equal("Expired", Offer("Active", expired: true).StatusGroup);
            Assert.Equal("Active", Offer("Active").StatusGroup);
        }
    }
}
