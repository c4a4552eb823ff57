namespace CustomerApp.Common.Models
{
    /// <summary>
    /// One choice of the action sheet popup; IsSelected marks the chosen one.
    /// </summary>
    public class ActionSheetItem
    {
        public string ItemName { get; set; }
        public string IconName { get; set; }
        public bool IsSelected { get; set; }
    }
}
