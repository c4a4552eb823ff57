// Stand-in for the animation package's trigger action contract: something a trigger can run.
using System.Threading.Tasks;

namespace Xamanimation
{
    /// <summary>
    /// An action a trigger runs.
    /// </summary>
    public interface ITriggerAction
    {
        Task Execute();
    }
}
