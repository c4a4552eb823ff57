/*
 * Builds a collapsible section out of two views held in a vertical StackLayout with no spacing:
 * the summary at the top and the details under it. Whenever either bindable property changes, its
 * callback swaps the old view for the new one in the layout. One tap recognizer moves along with
 * the summary view, and a tap flips the details' visibility.
 */
using Xamarin.Forms;

namespace CustomerApp.Views
{
    /// <summary>
    /// Shows <see cref="Summary"/> with <see cref="Details"/> below it; a tap on the summary shows
    /// or hides the details, which start hidden.
    /// </summary>
    public class ExpandableView : ContentView
    {
        /// <summary>
        /// The changed callback receives both the old and the new view, so the old one can be taken
        /// out of the layout before the new one is placed.
        /// </summary>
        public static readonly BindableProperty SummaryProperty =
            BindableProperty.Create(nameof(Summary), typeof(View), typeof(ExpandableView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((ExpandableView)bindable).OnSummaryChanged((View)oldValue, (View)newValue));

        public static readonly BindableProperty DetailsProperty =
            BindableProperty.Create(nameof(Details), typeof(View), typeof(ExpandableView), null,
                propertyChanged: (bindable, oldValue, newValue) => ((ExpandableView)bindable).OnDetailsChanged((View)oldValue, (View)newValue));

        private readonly StackLayout _layout;
        /// <summary>
        /// A single recognizer is shared across summary views; it is detached from each outgoing
        /// summary so that a replaced view stops toggling the details.
        /// </summary>
        private readonly TapGestureRecognizer _summaryTap;

        public ExpandableView()
        {
            _layout = new StackLayout { Spacing = 0 };
            _summaryTap = new TapGestureRecognizer();
            _summaryTap.Tapped += (sender, e) => ToggleDetails();
            Content = _layout;
        }

        /// <summary>
        /// Always shown; tapping it shows or hides the details.
        /// </summary>
        public View Summary
        {
            get => (View)GetValue(SummaryProperty);
            set => SetValue(SummaryProperty, value);
        }

        /// <summary>
        /// Shown below the summary while expanded.
        /// </summary>
        public View Details
        {
            get => (View)GetValue(DetailsProperty);
            set => SetValue(DetailsProperty, value);
        }

        private void OnSummaryChanged(View oldView, View newView)
        {
            if (oldView != null)
            {
                oldView.GestureRecognizers.Remove(_summaryTap);
                _layout.Children.Remove(oldView);
            }

            if (newView != null)
            {
                newView.GestureRecognizers.Add(_summaryTap);
                // Inserting at index 0 keeps the summary above the details even when Details was
                // assigned first.
                _layout.Children.Insert(0, newView);
            }
        }

        private void OnDetailsChanged(View oldView, View newView)
        {
            if (oldView != null)
            {
                _layout.Children.Remove(oldView);
            }

            if (newView != null)
            {
                // A new details view is always hidden, whatever its own IsVisible was, so
                // replacing the details while expanded leaves the section collapsed.
                newView.IsVisible = false;
                _layout.Children.Add(newView);
            }
        }

        private void ToggleDetails()
        {
            // A tap with no details set does nothing.
            if (Details != null)
            {
                Details.IsVisible = !Details.IsVisible;
            }
        }
    }
}
