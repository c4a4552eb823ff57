/*
 * Marker attribute for classes only, applied at most once, carrying no data.
 */
using System;

namespace CustomerApp.Common.RefitInternalGenerated
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple=false)]
    sealed class PreserveAttribute : Attribute
    {
    }
}
