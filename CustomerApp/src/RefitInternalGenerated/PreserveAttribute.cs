/*
 * Declares an internal sealed attribute that holds no logic, only two boolean flags; its usage
 * list allows it on types, constructors, delegates, events, fields, methods and properties.
 */
using System;
using System.Diagnostics.CodeAnalysis;

#pragma warning disable 1591

namespace CustomerApp.RefitInternalGenerated
{
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.AttributeUsage (global::System.AttributeTargets.Class | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Delegate | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Event | global::System.AttributeTargets.Field | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Struct)]
    internal sealed class PreserveAttribute : global::System.Attribute {
    	/// <summary>
    	/// Both flags stay false unless they are set where the attribute is applied, and nothing in
    	/// this attribute reads them.
    	/// </summary>
    	public bool AllMembers;
    	public bool Conditional;
    }
}
