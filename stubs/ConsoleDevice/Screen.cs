// Part of the stand-in phone: the screen as text. Reads the page on top (a popup, else a modal
// page, else the current page of the current tab's navigation stack) and lists, in reading
// order, what a user would see and touch there.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Xamarin.Forms;

namespace ConsoleDevice
{
    /// <summary>
    /// One thing on the screen: a label, a button, an entry, a list item, a map pin...
    /// </summary>
    public sealed class ScreenItem
    {
        internal ScreenItem(string kind, string text, Element element, string automationId)
        {
            Kind = kind;
            Text = text ?? string.Empty;
            Element = element;
            AutomationId = string.IsNullOrEmpty(automationId) ? null : automationId;
        }

        /// <summary>
        /// label, button, entry, switch, checkbox, picker, toolbar, tab, list, carousel, map,
        /// item, pin, alert, busy.
        /// </summary>
        public string Kind { get; }

        /// <summary>What the item shows: a label's text, a button's text, an entry's value.</summary>
        public string Text { get; }

        public string AutomationId { get; }

        /// <summary>The element behind the item, if any (the list for items, the map for pins).</summary>
        public Element Element { get; }

        /// <summary>Index of a list or carousel item, a pin or a tab; -1 otherwise.</summary>
        public int Index { get; internal set; } = -1;

        /// <summary>The list item, pin or toolbar item behind the item.</summary>
        public object Value { get; internal set; }

        /// <summary>Extra text shown after the item (an entry's placeholder, "disabled").</summary>
        public string Note { get; internal set; }

        /// <summary>Nesting depth, for indenting items inside list items.</summary>
        public int Depth { get; internal set; }

        public override string ToString()
        {
            var line = new StringBuilder();
            line.Append(' ', Depth * 4);
            switch (Kind)
            {
                case "button":
                case "toolbar":
                case "answer":
                    line.Append('[').Append(Text).Append(']');
                    break;
                case "entry":
                    line.Append(Note).Append(": \"").Append(Text).Append('"');
                    break;
                case "item":
                case "pin":
                    line.Append(Index).Append(':');
                    if (Text.Length > 0)
                    {
                        line.Append(' ').Append(Text);
                    }

                    break;
                default:
                    line.Append(Text);
                    break;
            }

            if (AutomationId != null)
            {
                line.Append("  #").Append(AutomationId);
            }

            if (Kind != "entry" && !string.IsNullOrEmpty(Note))
            {
                line.Append("  (").Append(Note).Append(')');
            }

            return line.ToString();
        }
    }

    /// <summary>
    /// A reading of the screen: its page, its title and its items in reading order.
    /// </summary>
    public sealed class Screen
    {
        internal Screen(Page page, string title, IReadOnlyList<ScreenItem> items)
        {
            Page = page;
            Title = title ?? string.Empty;
            Items = items;
        }

        /// <summary>The page on top, or null before the app has a page.</summary>
        public Page Page { get; }

        public string Title { get; }

        public IReadOnlyList<ScreenItem> Items { get; }

        /// <summary>
        /// True if the title, the page's type name, an item's text or an AutomationId contains
        /// <paramref name="text"/>.
        /// </summary>
        public bool Contains(string text)
        {
            return Title.Contains(text) || (Page != null && Page.GetType().Name.Contains(text)) || Items.Any(item => item.Text.Contains(text) || (item.AutomationId != null && item.AutomationId.Contains(text)));
        }

        public override string ToString()
        {
            var text = new StringBuilder();
            var name = Page == null ? "no page" : Page.GetType().Name;
            text.Append("=== ").Append(Title.Length > 0 ? Title + " (" + name + ")" : name).AppendLine(" ===");
            for (var i = 0; i < Items.Count; i++)
            {
                var item = Items[i];
                var line = item.ToString();
                if (item.Kind == "item" && i + 1 < Items.Count && Items[i + 1].Depth == item.Depth + 1)
                {
                    // The item's first line goes after its index: "0: Apple".
                    line = line.TrimEnd() + " " + Items[++i].ToString().TrimStart();
                }

                text.AppendLine(line);
            }

            return text.ToString();
        }
    }
}
