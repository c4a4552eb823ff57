/*
 * Reads an attribute placed on an enum member by reflection and turns enum values into display
 * text. The text comes from a Description or Display attribute when the member has one, and from
 * the member name when it does not.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace CustomerApp.Common.Extensions
{
    public static class EnumExtensions
    {
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            var type = value.GetType();
            var memberInfo = type.GetMember(value.ToString());
            // A value with no single named member, such as a combined flags value or an undefined
            // number, finds no member, so the caller gets null and falls back to ToString.
            if (memberInfo.Length == 0)
                return null;
            // Inherited attributes are not searched, and when several match, only the first one is
            // returned.
            var attributes = memberInfo[0].GetCustomAttributes(typeof(T), false);
            return attributes.Length > 0
                ? (T)attributes[0]
                : null;
        }

        public static string ToName(this Enum value)
        {
            var attribute = value.GetAttribute<DescriptionAttribute>();
            return attribute == null ? value.ToString() : attribute.Description;
        }

        public static string ToNameFromDisplay(this Enum value)
        {
            var attribute = value.GetAttribute<DisplayAttribute>();
            return attribute == null ? value.ToString() : attribute.Name;
        }
    }
}
