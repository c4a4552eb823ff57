/*
 * Text for a popup dialog: its title, its message, and the labels for its cancel and accept
 * buttons.
 */
namespace CustomerApp.Common.Models
{
    public class PopupDialogParameters
    {
        public string TitleText { get; set; }
        public string MessageText { get; set; }
        public string CancelButtonText { get; set; }
        public string AcceptButtonText { get; set; }
    }
}
