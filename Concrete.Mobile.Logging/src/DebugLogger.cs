/*
 * Writes log messages and reported exceptions to the console, each followed by its optional string
 * properties between begin and end marker lines, while the Debug and Error overloads write
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Concrete.Mobile.Logging.Abstractions;

namespace Concrete.Mobile.Logging
{
    public class DebugLogger : ILogger
    {
        public void Debug(string message)
        {
        }

        public void Error(string errorMessage)
        {
        }

        public void Error(string errorMessage, Exception ex, [CallerMemberName] string memberName = "", [CallerLineNumber] int lineNumber = 0)
        {
        }

        public void Log(string message, IDictionary<string, string> properties = null)
        {
            Console.WriteLine(message);
            Console.WriteLine("--------- Begin Properties ----------");
            // Both marker lines are printed even when properties is null or empty, so every call
            // writes at least three lines.
            if (properties != null)
            {
                foreach (var keyValuePair in properties)
                {
                    // Each pair becomes an indented "key: value" line, so {"user": "42"} prints "
                    // user: 42"; a null value concatenates as empty text.
                    Console.WriteLine("    " + keyValuePair.Key + ": " + keyValuePair.Value);
                }
            }

            Console.WriteLine("-------- End Properties ----------");
        }

        public void Report(Exception ex, IDictionary<string, string> properties = null)
        {
            // Only the exception's short type name is printed here, so ex must not be null.
            Console.WriteLine("Exception Reported: " + ex.GetType().Name);
            Console.WriteLine("--------- Begin Properties ----------");
            if (properties != null)
            {
                foreach (var keyValuePair in properties)
                {
                    Console.WriteLine("    " + keyValuePair.Key + ": " + keyValuePair.Value);
                }
            }

            Console.WriteLine("-------- End Properties ----------");
            // The full exception text, in the exception's own string form, comes last, after the
            // property block.
            Console.WriteLine(ex);
        }

        public void Error(string errorMessage, Exception ex)
        {
        }
    }
}
