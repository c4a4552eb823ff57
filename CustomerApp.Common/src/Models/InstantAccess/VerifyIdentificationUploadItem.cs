using System.Windows.Input;

namespace CustomerApp.Common.Models.InstantAccess
{
    /// <summary>
    /// One tappable upload option. Command is invoked by the bound view and may be null.
    /// </summary>
    public class VerifyIdentificationUploadItem
    {
        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the description text.
        /// </summary>
        /// <value>
        /// The description text.
        /// </value>
        public string DescriptionText { get; set; }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        public ICommand Command { get; set; }

    }
}
