/*
 * Renders an exception as text, one "Type : Message" entry per exception. Exceptions are followed
 * through their InnerException chain, and stack traces are added when includeStackTrace is set. An
 * AggregateException is flattened first, and each inner exception is rendered recursively with an
 * index prefix such as "0: ". A null exception yields only the header.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Text;

namespace CustomerApp.Common.Extensions
{
    [ExcludeFromCodeCoverage]
    public static class ExceptionExtensions
    {
        public static string Flatten(this Exception ex, string header = "", bool includeStackTrace = false)
        {
            var stringBuilder = new StringBuilder(header);

            if (ex is AggregateException aex)
            {
                stringBuilder.AppendLine("AggregateException");

                // Flatten lifts nested AggregateExceptions into one level, so the recursive calls
                // below see only ordinary inner exceptions.
                aex = aex.Flatten();
                for (var i = 0; i < aex.InnerExceptions.Count; ++i)
                {
                    var childEx = aex.InnerExceptions[i];
                    stringBuilder.AppendLine(childEx.Flatten($"{i}: ", includeStackTrace));
                }

                return stringBuilder.ToString();
            }

            Exception loopEx = ex;
            while (loopEx != null)
            {
                stringBuilder.AppendFormat("{0} : {1}", loopEx.GetType(), loopEx.Message);
                if (includeStackTrace)
                    stringBuilder.Append(loopEx.StackTrace);
                else
                    stringBuilder.AppendLine();

                loopEx = loopEx.InnerException;
                // StackTrace carries no trailing newline, so a separating line break is added
                // between chained entries only in stack-trace mode.
                if (loopEx != null & includeStackTrace)
                    stringBuilder.AppendLine();
            }

            return stringBuilder.ToString();
        }
    }
}
