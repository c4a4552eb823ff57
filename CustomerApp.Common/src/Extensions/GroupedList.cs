/*
 * List subclass built from a copy of the given items plus a group Name; the constructor does not
 * set Items.
 */
using System.Collections.Generic;

namespace CustomerApp.Common.Extensions
{
    public class GroupedList<T> : List<T>
    {
        public string Name { get; set; }
        public List<T> Items { get; set; }

        public GroupedList(string name, List<T> list) : base(list)
        {
            Name = name;
        }
    }
}
