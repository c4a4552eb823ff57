namespace CustomerApp.Pages
{
    using Microsoft.AppCenter.Analytics;
    using Refit;
    using UXDivers.Grial;
    using KellermanSoftware.CompareNetObjects;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using FormsToolkit;

    /// <summary>
    /// A content page that shows the details of an offer request.
    /// </summary>
    public partial class OfferRequestDetailsPage : ContentPage
    {
        /// <summary>
        /// Gets the template for a request form item that is not yet completed.
        /// </summary>
        private DataTemplate IncompleteItemTemplate { get; } = new DataTemplate(() =>
        {
            // The factory runs once for each row the list builds, so every incomplete item gets
            // its own ViewCell and view rather than sharing one instance.
            return new ViewCell
            {
                View = new RequestFormItemIncompleteTemplate()
            };
        });

        /// <summary>
        /// Gets the template for a completed request form item.
        /// </summary>
        private DataTemplate CompletedItemTemplate { get; } = new DataTemplate(() =>
        {
            // Completed items use a separate view type, so they look different from items still to
            // be filled in.
            return new ViewCell
            {
                View = new RequestFormItemCompletedTemplate()
            };
        });
    }
}
