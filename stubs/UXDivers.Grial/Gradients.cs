// Stand-in for the UI kit's gradient description used as a background resource.
using System.Collections.Generic;
using Xamarin.Forms;

namespace UXDivers.Grial
{
    /// <summary>
    /// A linear gradient: colour stops along a line at <see cref="Angle"/> degrees.
    /// </summary>
    [ContentProperty(nameof(Colors))]
    public class LinearGradient
    {
        public double Angle { get; set; }

        public IList<GradientColor> Colors { get; set; } = new List<GradientColor>();
    }

    /// <summary>
    /// One colour stop of a gradient; <see cref="Position"/> runs from 0 (start) to 1 (end).
    /// </summary>
    public class GradientColor
    {
        public Color Color { get; set; }

        public double Position { get; set; }

        public double Opacity { get; set; } = 1.0;
    }

    /// <summary>
    /// How entry and editor borders are drawn.
    /// </summary>
    public enum BorderStyle
    {
        None,
        RoundRect
    }
}
