// Stand-in for the async command package's fire-and-forget helper.
using System;
using System.Threading.Tasks;

namespace AsyncAwaitBestPractices
{
    /// <summary>
    /// Runs a task without awaiting it, so that a failure is still reported.
    /// </summary>
    public static class FireAndForgetExtensions
    {
        /// <summary>
        /// Lets <paramref name="task"/> run on; if it fails, the exception goes to
        /// <paramref name="onException"/>, or to standard error when none is given.
        /// </summary>
        public static async void FireAndForget(this Task task, Action<Exception> onException = null)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                if (onException != null)
                {
                    onException(e);
                }
                else
                {
                    Console.Error.WriteLine("A fire-and-forget task failed: " + e);
                }
            }
        }
    }
}
