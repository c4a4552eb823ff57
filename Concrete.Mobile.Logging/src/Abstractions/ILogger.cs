using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Concrete.Mobile.Logging.Abstractions
{
    /// <summary>
    /// The logger the apps write to; DebugLogger writes to the console.
    /// </summary>
    public interface ILogger
    {
        void Debug(string message);

        void Error(string errorMessage);

        void Error(string errorMessage, Exception ex, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0);

        void Log(string message, IDictionary<string, string> properties = null);

        void Report(Exception ex, IDictionary<string, string> properties = null);
    }
}
