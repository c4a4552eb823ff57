/*
 * Trigger-invokable animation that moves its target only vertically: before starting, it copies
 * the current TranslationX into TranslateX so the horizontal position stays.
 */
using System.Threading.Tasks;
using UXDivers.Grial;
using Xamanimation;

namespace CustomerApp
{
    public class TranslateYAnimation : TranslateToAnimation, ITriggerAction
    {
        public Task Execute()
        {
            return BeginAnimation();
        }

        protected override Task BeginAnimation()
        {
            TranslateX = Target.TranslationX;

            return base.BeginAnimation();
        }
    }
}
