// Stand-in for the async command package's command contracts.
using System.Threading.Tasks;
using System.Windows.Input;

namespace AsyncAwaitBestPractices.MVVM
{
    /// <summary>
    /// A command running a Task-returning delegate; <see cref="ICommand.Execute"/> does not wait
    /// for it, <see cref="ExecuteAsync"/> does.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        /// <summary>
        /// Runs the delegate; its exceptions reach the caller.
        /// </summary>
        Task ExecuteAsync();
    }

    /// <summary>
    /// A command running a Task-returning delegate that takes a <typeparamref name="T"/>.
    /// </summary>
    public interface IAsyncCommand<T> : ICommand
    {
        /// <summary>
        /// Runs the delegate with <paramref name="parameter"/>; its exceptions reach the caller.
        /// </summary>
        Task ExecuteAsync(T parameter);
    }
}
