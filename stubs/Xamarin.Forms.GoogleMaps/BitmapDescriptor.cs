// Stand-in for the maps control package's pin icon description.
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// What a pin's icon is made of.
    /// </summary>
    public enum BitmapDescriptorType
    {
        Default,
        View
    }

    /// <summary>
    /// A pin icon. With <see cref="BitmapDescriptorType.View"/>, <see cref="View"/> is drawn as
    /// the marker.
    /// </summary>
    public class BitmapDescriptor : BindableObject
    {
        public static readonly BindableProperty TypeProperty = BindableProperty.Create(
            nameof(Type), typeof(BitmapDescriptorType), typeof(BitmapDescriptor), BitmapDescriptorType.Default);

        public static readonly BindableProperty ViewProperty = BindableProperty.Create(
            nameof(View), typeof(View), typeof(BitmapDescriptor));

        public BitmapDescriptorType Type
        {
            get => (BitmapDescriptorType)GetValue(TypeProperty);
            set => SetValue(TypeProperty, value);
        }

        public View View
        {
            get => (View)GetValue(ViewProperty);
            set => SetValue(ViewProperty, value);
        }
    }
}
