/*
 * Extends the Google Maps map for binding. A bound CenterRegion moves the camera, and every change
 * of the visible Region is copied into MapRegion, which is two-way so the bound source can read
 * where the user has panned.
 */
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace CustomerApp.CustomControls
{
    public class MapControl : Map
    {
        public static readonly BindableProperty CenterRegionProperty = BindableProperty.Create(
            "CenterRegion",
            typeof(MapSpan),
            typeof(MapControl),
            null, BindingMode.OneWay, propertyChanged: (sender, oldValue, newValue) =>
            {
                // Runs after every value change, including from bindings; a null value does not
                // move the camera.
                var map = (MapControl) sender;
                if (newValue is MapSpan span)
                    map.MoveToRegion(span);
            });

        public static readonly BindableProperty MapRegionProperty = BindableProperty.Create(
            "MapRegion",
            typeof(MapRegion),
            typeof(MapControl),
            null, BindingMode.TwoWay);  

        public MapSpan CenterRegion
        {
            get => (MapSpan) GetValue(CenterRegionProperty);
            set
            {
                // Setting the same span again returns early, without setting the value or raising
                // a property change.
                if (CenterRegion == value)
                {
                    return;
                }

                SetValue(CenterRegionProperty, value);
                OnPropertyChanged();
            }
        }

        public MapRegion MapRegion
        {
            get => (MapRegion) GetValue(MapRegionProperty);
            set
            {
                if (Equals(MapRegion, value))
                {
                    return;
                }

                SetValue(MapRegionProperty, value);
                OnPropertyChanged();
            }
        }

        protected override void OnPropertyChanged(string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
            // The base map raises "Region" when the camera moves; mirroring it here keeps
            // MapRegion current.
            if (propertyName == "Region")
            {
                MapRegion = Region;
            }
        }
    }
}
