// Stand-in for the animation package's translate animation: moves a view to a given translation.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamanimation
{
    /// <summary>
    /// Animates <see cref="Target"/> to (<see cref="TranslateX"/>, <see cref="TranslateY"/>).
    /// </summary>
    public class TranslateToAnimation : BindableObject
    {
        /// <summary>Length of the move in milliseconds.</summary>
        private const uint DurationMilliseconds = 250;

        public static readonly BindableProperty TargetProperty = BindableProperty.Create(
            nameof(Target), typeof(VisualElement), typeof(TranslateToAnimation), default(VisualElement));

        public static readonly BindableProperty TranslateXProperty = BindableProperty.Create(
            nameof(TranslateX), typeof(double), typeof(TranslateToAnimation), 0.0);

        public static readonly BindableProperty TranslateYProperty = BindableProperty.Create(
            nameof(TranslateY), typeof(double), typeof(TranslateToAnimation), 0.0);

        public VisualElement Target
        {
            get => (VisualElement)GetValue(TargetProperty);
            set => SetValue(TargetProperty, value);
        }

        public double TranslateX
        {
            get => (double)GetValue(TranslateXProperty);
            set => SetValue(TranslateXProperty, value);
        }

        public double TranslateY
        {
            get => (double)GetValue(TranslateYProperty);
            set => SetValue(TranslateYProperty, value);
        }

        /// <summary>
        /// Runs the move; completes when the target has arrived. Without a target there is
        /// nothing to move.
        /// </summary>
        protected virtual Task BeginAnimation()
        {
            var target = Target;
            if (target == null)
            {
                return Task.CompletedTask;
            }
            return target.TranslateTo(TranslateX, TranslateY, DurationMilliseconds, Easing.Linear);
        }
    }
}
