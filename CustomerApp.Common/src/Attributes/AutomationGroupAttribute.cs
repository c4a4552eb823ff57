/*
 * Lets a field carry a group name string, read back through GroupName; the attribute may only be
 * placed on fields.
 */
using System;

namespace CustomerApp.Common.Attributes
{
    [AttributeUsage(AttributeTargets.Field)]
    public class AutomationGroupAttribute : Attribute
    {
        #region properties
        public string GroupName { get; }
        #endregion

        #region constructors
        public AutomationGroupAttribute(string groupName)
        {
            GroupName = groupName;
        }
        #endregion
    }
}
