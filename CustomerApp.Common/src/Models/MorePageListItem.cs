/*
 * Row data for a list: a title, an ICommand, an automation id and a name.
 */
using System.Windows.Input;

namespace CustomerApp.Common.Models
{
    public class MorePageListItem
    {
        public string Title { get; set; }
        public ICommand Command { get; set; }
        public string AutomationId { get; set; }
        public string Name { get; set; }
    }
}
