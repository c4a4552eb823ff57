/*
 * Trigger-invokable animation that moves its target only horizontally: before starting, it copies
 * the current TranslationY into TranslateY so the vertical position stays.
 */
using System.Threading.Tasks;
using UXDivers.Grial;
using Xamanimation;

namespace CustomerApp
{
    public class TranslateXAnimation : TranslateToAnimation, ITriggerAction
    {
        public Task Execute()
        {
            return BeginAnimation();
        }

        protected override Task BeginAnimation()
        {
            TranslateY = Target.TranslationY;

            return base.BeginAnimation();
        }
    }
}
