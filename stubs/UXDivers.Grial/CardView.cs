// Stand-in for the UI kit's card: a grid drawn with rounded corners and a shadow.
using Xamarin.Forms;

namespace UXDivers.Grial
{
    /// <summary>
    /// A <see cref="Grid"/> shown as a card with <see cref="CornerRadius"/> and a shadow of
    /// <see cref="ShadowOpacity"/>.
    /// </summary>
    public class CardView : Grid
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(
            nameof(CornerRadius), typeof(double), typeof(CardView), 0.0);

        public static readonly BindableProperty ShadowOpacityProperty = BindableProperty.Create(
            nameof(ShadowOpacity), typeof(double), typeof(CardView), 0.0);

        public double CornerRadius
        {
            get => (double)GetValue(CornerRadiusProperty);
            set => SetValue(CornerRadiusProperty, value);
        }

        public double ShadowOpacity
        {
            get => (double)GetValue(ShadowOpacityProperty);
            set => SetValue(ShadowOpacityProperty, value);
        }
    }
}
