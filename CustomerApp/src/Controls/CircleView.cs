using Xamarin.Forms;

namespace CustomerApp.Controls
{
    /// <summary>
    /// The filled circle behind the initials of <see cref="Views.InitialsCircleView"/>: a box in
    /// Color whose CornerRadius (half its size) rounds it into a circle.
    /// </summary>
    public class CircleView : BoxView
    {
    }
}
