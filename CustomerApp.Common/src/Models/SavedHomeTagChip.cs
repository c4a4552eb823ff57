/*
 * A tag chip with its label, whether the user created the tag, and whether it is selected.
 */
namespace CustomerApp.Common.Models
{
    public class SavedHomeTagChip
    {
        public string Label { get; set; }
        public bool IsUserCreatedTag { get; set; }
        public bool Selected { get; set; }
    }
}
