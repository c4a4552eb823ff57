/*
 * Display data for one user item: icon name, label, item count, automation id and name, with no
 * logic.
 */
namespace CustomerApp.Common.Models
{
    public class MyLanvilioUserItem
    {
        public string IconName { get; set; }
        public string Label { get; set; }
        public int ItemsCount { get; set; }
        public string AutomationId { get; set; }
        public string Name { get; set; }
    }
}
