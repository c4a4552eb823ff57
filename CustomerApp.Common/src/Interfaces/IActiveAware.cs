using System;

namespace CustomerApp.Common.Interfaces
{
    /// <summary>
    /// Top level interface in CustomerApp.Common.Interfaces
    /// </summary>
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        /// <summary>
        /// A plain EventHandler carries no value, so handlers read IsActive to get the new state.
        /// </summary>
        event EventHandler IsActiveChanged;
    }
}
