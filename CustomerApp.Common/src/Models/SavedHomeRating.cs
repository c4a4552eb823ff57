/*
 * A rating option with a label, a numeric value and an enabled flag.
 */
namespace CustomerApp.Common.Models
{
    public class SavedHomeRating
    {
        public bool Enabled { get; set; }
        public string Label { get; set; }
        public int Value { get; set; }
    }
}
