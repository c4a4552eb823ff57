// Stand-in for the async command package's commands.
using System;
using System.Threading.Tasks;

namespace AsyncAwaitBestPractices.MVVM
{
    /// <summary>
    /// Runs a Task-returning delegate. Always executable. <see cref="Execute"/> does not wait; a
    /// failure is written to standard error.
    /// </summary>
    public class AsyncCommand : IAsyncCommand
    {
        private readonly Func<Task> _execute;

        /// <summary>
        /// A command running <paramref name="execute"/>.
        /// </summary>
        public AsyncCommand(Func<Task> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        /// <summary>
        /// Never raised: the command is always executable.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <inheritdoc />
        public Task ExecuteAsync()
        {
            return _execute();
        }

        /// <summary>
        /// Starts the delegate (the parameter is ignored) and returns without waiting.
        /// </summary>
        public void Execute(object parameter)
        {
            Start(_execute);
        }

        /// <summary>
        /// Runs <paramref name="execute"/> without waiting; a synchronous throw or a faulted task is
        /// written to standard error.
        /// </summary>
        internal static void Start(Func<Task> execute)
        {
            Task task;
            try
            {
                task = execute() ?? Task.CompletedTask;
            }
            catch (Exception e)
            {
                task = Task.FromException(e);
            }

            task.FireAndForget(e => Console.Error.WriteLine("A command failed: " + e));
        }
    }

    /// <summary>
    /// Runs a Task-returning delegate taking a <typeparamref name="T"/>. Always executable.
    /// <see cref="Execute"/> rejects a parameter that is not a <typeparamref name="T"/> (null only
    /// for a reference or nullable type) and does not wait; a failure is written to standard error.
    /// </summary>
    public class AsyncCommand<T> : IAsyncCommand<T>
    {
        private readonly Func<T, Task> _execute;

        /// <summary>
        /// A command running <paramref name="execute"/>.
        /// </summary>
        public AsyncCommand(Func<T, Task> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        /// <summary>
        /// Never raised: the command is always executable.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        /// <inheritdoc />
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <inheritdoc />
        public Task ExecuteAsync(T parameter)
        {
            return _execute(parameter);
        }

        /// <summary>
        /// Starts the delegate with <paramref name="parameter"/> and returns without waiting.
        /// </summary>
        public void Execute(object parameter)
        {
            T value;
            if (parameter is T typed)
            {
                value = typed;
            }
            else if (parameter == null && default(T) == null)
            {
                value = default;
            }
            else
            {
                throw new ArgumentException(
                    $"The command parameter must be a {typeof(T).FullName}, not {parameter?.GetType().FullName ?? "null"}.",
                    nameof(parameter));
            }

            AsyncCommand.Start(() => _execute(value));
        }
    }
}
