/*
 * Null guard that throws ArgumentNullException with the given parameter name, otherwise returning
 * the value unchanged so it can be used inline.
 */
using System;

namespace CustomerApp.Common.Extensions
{
    public static class EnsureArgument
    {
        public static T IsNotNull<T>(T value, string name)
        {
            if (value is null)
                throw new ArgumentNullException(name);

            return value;
        }
    }
}
