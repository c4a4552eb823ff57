// Part of the stand-in phone: reads the page on top into a Screen. The walk follows each
// element's logical children (so control templates and content presenters are covered), skips
// what is hidden (IsVisible false or fully transparent, on the element or an ancestor), and makes
// list and carousel items from their item templates with the item as binding context, as a
// platform renderer does.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using MapView = Xamarin.Forms.GoogleMaps.Map;

namespace ConsoleDevice
{
    /// <summary>
    /// Where a list, carousel or map item sits: its owner, its index and what it shows.
    /// </summary>
    sealed class ListEntry
    {
        public Element Owner;
        public object Item;
        public int Index;
        public int Group = -1;
        public int InGroup;
        public Cell Cell;
        public Element Root;
    }

    /// <summary>
    /// Reads the screen; keeps the views it made for collection items so that their state
    /// survives between readings. Used on the main thread only.
    /// </summary>
    sealed partial class ScreenReader
    {
        /// <summary>At most this many items of one list are shown (all can be tapped).</summary>
        const int MaxShownItems = 100;

        readonly Dictionary<KeyValuePair<ItemsView, string>, List<KeyValuePair<object, Element>>> _itemViews = new Dictionary<KeyValuePair<ItemsView, string>, List<KeyValuePair<object, Element>>>();
        readonly Dictionary<Element, ListEntry> _entries = new Dictionary<Element, ListEntry>();
        readonly List<Element> _visible = new List<Element>();
        List<ScreenItem> _items;
        int _depth;

        /// <summary>Visible elements of the last reading, in reading order.</summary>
        public IReadOnlyList<Element> VisibleElements => _visible;

        /// <summary>
        /// The pages shown, from the outermost container to the page on top: the top popup alone,
        /// else the top modal page's chain, else the main page's chain. Without popups, the chain
        /// under them.
        /// </summary>
        public static IReadOnlyList<Page> ShownPages(bool includePopups = true)
        {
            var pages = new List<Page>();
            var popup = includePopups ? PopupNavigation.Instance.PopupStack.LastOrDefault() : null;
            if (popup != null)
            {
                pages.Add(popup);
                return pages;
            }

            var application = Application.Current;
            var page = application?.MainPage;
            if (page == null)
            {
                return pages;
            }

            page = page.Navigation.ModalStack.LastOrDefault() ?? page;
            while (page != null)
            {
                pages.Add(page);
                page = Inner(page);
            }

            return pages;
        }

        /// <summary>Every page the app holds: main page tree, modal stack, popups.</summary>
        public static IEnumerable<Page> AllPages()
        {
            var application = Application.Current;
            var roots = new List<Page>();
            if (application?.MainPage != null)
            {
                roots.Add(application.MainPage);
                roots.AddRange(application.MainPage.Navigation.ModalStack);
            }

            roots.AddRange(PopupNavigation.Instance.PopupStack);
            var seen = new HashSet<Page>();
            var pending = new Stack<Page>(roots);
            while (pending.Count > 0)
            {
                var page = pending.Pop();
                if (page == null || !seen.Add(page))
                {
                    continue;
                }

                yield return page;
                switch (page)
                {
                    case NavigationPage navigation:
                        foreach (var child in navigation.Navigation.NavigationStack)
                        {
                            pending.Push(child);
                        }

                        break;
                    case MultiPage<Page> multi:
                        foreach (var child in multi.Children)
                        {
                            pending.Push(child);
                        }

                        break;
                    case FlyoutPage flyout:
                        pending.Push(flyout.Flyout);
                        pending.Push(flyout.Detail);
                        break;
                }
            }
        }

        static Page Inner(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return navigation.CurrentPage;
                case MultiPage<Page> multi:
                    return multi.CurrentPage;
                case FlyoutPage flyout:
                    return flyout.IsPresented ? flyout.Flyout : flyout.Detail;
                default:
                    return null;
            }
        }

        /// <summary>The list entry an element belongs to (the element or an ancestor is an item's root).</summary>
        public ListEntry EntryOf(Element element)
        {
            for (var current = element; current != null; current = current.Parent)
            {
                if (_entries.TryGetValue(current, out var entry))
                {
                    return entry;
                }
            }

            return null;
        }

        /// <summary>Item <paramref name="index"/> of <paramref name="owner"/> at the last reading.</summary>
        public ListEntry EntryOf(Element owner, int index)
        {
            return _entries.Values.FirstOrDefault(entry => entry.Owner == owner && entry.Index == index);
        }

        public Screen Read(IEnumerable<ScreenItem> overlays)
        {
            _items = new List<ScreenItem>();
            _entries.Clear();
            _visible.Clear();
            _depth = 0;

            var pages = ShownPages();
            var top = pages.LastOrDefault();
            if (top == null)
            {
                _items.AddRange(overlays);
                return new Screen(null, null, _items);
            }

            ReadTabs(pages);
            foreach (var page in pages)
            {
                foreach (var toolbarItem in page.ToolbarItems)
                {
                    var item = Add("toolbar", toolbarItem.Text ?? toolbarItem.AutomationId, null, toolbarItem.AutomationId);
                    item.Value = toolbarItem;
                    if (!toolbarItem.IsEnabled)
                    {
                        item.Note = "disabled";
                    }
                }
            }

            var titleView = pages.Any(page => page is NavigationPage) ? NavigationPage.GetTitleView(top) : null;
            if (titleView != null)
            {
                Walk(titleView);
            }

            if (top.IsBusy)
            {
                Add("busy", "(busy)", top, null);
            }

            foreach (var child in ((IElementController)top).LogicalChildren)
            {
                Walk(child);
            }

            _items.AddRange(overlays);
            DropHiddenItemViews();
            return new Screen(top, top.Title, _items);
        }

        /// <summary>Lets go of the item views of collection views that are no longer shown.</summary>
        void DropHiddenItemViews()
        {
            var shown = new HashSet<Element>(_visible);
            foreach (var key in _itemViews.Keys.Where(key => !shown.Contains(key.Key)).ToList())
            {
                foreach (var pair in _itemViews[key])
                {
                    if (pair.Value != null)
                    {
                        key.Key.RemoveLogicalChild(pair.Value);
                    }
                }

                _itemViews.Remove(key);
            }
        }

        void ReadTabs(IReadOnlyList<Page> pages)
        {
            var tabbed = pages.OfType<TabbedPage>().FirstOrDefault();
            if (tabbed == null)
            {
                return;
            }

            var line = new StringBuilder("tabs:");
            for (var i = 0; i < tabbed.Children.Count; i++)
            {
                var child = tabbed.Children[i];
                line.Append("  ").Append(i).Append(' ').Append(child.Title);
                if (child == tabbed.CurrentPage)
                {
                    line.Append('*');
                }
            }

            Add("tabs", line.ToString(), tabbed, tabbed.AutomationId);
        }

        ScreenItem Add(string kind, string text, Element element, string automationId)
        {
            var item = new ScreenItem(kind, text, element, automationId) { Depth = _depth };
            _items.Add(item);
            return item;
        }

        void Walk(Element element)
        {
            if (element is VisualElement visual && (!visual.IsVisible || visual.Opacity <= 0))
            {
                return;
            }

            _visible.Add(element);
            if (ReadLeaf(element))
            {
                return;
            }

            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Walk(child);
            }
        }

        /// <summary>Shows an element; true if its children are not to be walked.</summary>
        bool ReadLeaf(Element element)
        {
            var id = element.AutomationId;
            switch (element)
            {
                case MapView map:
                    ReadMap(map);
                    return true;
                case ListView list:
                    ReadListView(list);
                    return true;
                case ItemsView items:
                    ReadItemsView(items);
                    return true;
                case Label label:
                    var text = TextOf(label);
                    if (!string.IsNullOrEmpty(text) || id != null)
                    {
                        Add("label", string.IsNullOrEmpty(text) ? "(icon)" : text, label, id);
                    }

                    return true;
                case Button button:
                    var caption = Plain(button.Text);
                    Disabled(Add("button", string.IsNullOrEmpty(caption) ? "button" : caption, button, id), button);
                    return true;
                case ImageButton imageButton:
                    Disabled(Add("button", "image", imageButton, id), imageButton);
                    return true;
                case Entry entry:
                    ReadInput(entry, entry.IsPassword, entry.Placeholder);
                    return true;
                case InputView input:
                    ReadInput(input, false, (input as Editor)?.Placeholder ?? (input as SearchBar)?.Placeholder);
                    return true;
                case Switch toggle:
                    Disabled(Add("switch", toggle.IsToggled ? "(on)" : "(off)", toggle, id), toggle);
                    return true;
                case CheckBox checkBox:
                    Disabled(Add("checkbox", checkBox.IsChecked ? "[x]" : "[ ]", checkBox, id), checkBox);
                    return true;
                case Picker picker:
                    var selected = picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : string.Empty;
                    Add("picker", selected, picker, id).Note = picker.Title;
                    return true;
                case DatePicker datePicker:
                    Add("picker", datePicker.Date.ToString(string.IsNullOrEmpty(datePicker.Format) ? "d" : datePicker.Format), datePicker, id);
                    return true;
                case TimePicker timePicker:
                    Add("picker", timePicker.Time.ToString(), timePicker, id);
                    return true;
                case ActivityIndicator indicator:
                    if (indicator.IsRunning)
                    {
                        Add("busy", "(loading)", indicator, id);
                    }

                    return true;
            }

            if (ReadToolkitLeaf(element))
            {
                return true;
            }

            if (id != null && element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                Add("tap", "[tap]", view, id);
            }

            return false;
        }

        static void Disabled(ScreenItem item, VisualElement element)
        {
            if (!element.IsEnabled)
            {
                item.Note = "disabled";
            }
        }

        void ReadInput(InputView input, bool isPassword, string placeholder)
        {
            var text = input.Text ?? string.Empty;
            var item = Add("entry", isPassword ? new string('*', text.Length) : text, input, input.AutomationId);
            item.Note = string.IsNullOrEmpty(placeholder) ? input.GetType().Name.ToLowerInvariant() : placeholder;
        }

        static string TextOf(Label label)
        {
            var text = label.FormattedText != null
                ? string.Concat(label.FormattedText.Spans.Select(span => span.Text))
                : label.Text;
            return Plain(text);
        }

        /// <summary>
        /// Text as one line, without icon-font glyphs (private-use characters), which a console
        /// cannot draw.
        /// </summary>
        static string Plain(string text)
        {
            if (text == null)
            {
                return null;
            }

            var plain = new StringBuilder(text.Length);
            for (var i = 0; i < text.Length; i++)
            {
                var character = text[i];
                if (character >= '\uDB80' && character <= '\uDBFF')
                {
                    // A glyph of the supplementary private-use planes: skip both halves.
                    i++;
                    continue;
                }

                if (character == '\r' || (character >= '\uE000' && character <= '\uF8FF'))
                {
                    continue;
                }

                plain.Append(character == '\n' ? ' ' : character);
            }

            return plain.ToString().Trim();
        }

        void ReadMap(MapView map)
        {
            Add("map", "map:", map, map.AutomationId);
            _depth++;
            var pins = map.Pins.ToList();
            for (var i = 0; i < pins.Count && i < MaxShownItems; i++)
            {
                var pin = pins[i];
                var text = string.IsNullOrEmpty(pin.Address) ? pin.Label : pin.Label + " - " + pin.Address;
                var item = Add("pin", map.SelectedPin == pin ? text + " *" : text, map, null);
                item.Index = i;
                item.Value = pin;
            }

            More(pins.Count);
            _depth--;
        }

        void More(int count)
        {
            if (count > MaxShownItems)
            {
                Add("more", $"... {count - MaxShownItems} more", null, null);
            }
        }

        void ReadListView(ListView list)
        {
            var controller = (IListViewController)list;
            Add("list", "list:", list, list.AutomationId);
            _depth++;
            if (controller.HeaderElement != null)
            {
                Walk(controller.HeaderElement);
            }

            var templated = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
            var index = 0;
            if (list.IsGroupingEnabled)
            {
                var groups = ((IList)templated).Count;
                for (var g = 0; g < groups; g++)
                {
                    var group = templated.GetGroup(g);
                    if (group.HeaderContent != null)
                    {
                        ReadCell(group.HeaderContent);
                    }

                    var cells = (IReadOnlyList<Cell>)group;
                    for (var i = 0; i < cells.Count; i++, index++)
                    {
                        ReadListItem(list, cells[i], index, g, i);
                    }
                }
            }
            else
            {
                var cells = (IReadOnlyList<Cell>)templated;
                for (var i = 0; i < cells.Count; i++, index++)
                {
                    ReadListItem(list, cells[i], index, -1, i);
                }
            }

            More(index);
            if (controller.FooterElement != null)
            {
                Walk(controller.FooterElement);
            }

            _depth--;
        }

        void ReadListItem(ListView list, Cell cell, int index, int group, int inGroup)
        {
            var entry = new ListEntry { Owner = list, Item = cell.BindingContext, Index = index, Group = group, InGroup = inGroup, Cell = cell, Root = cell };
            _entries[cell] = entry;
            // Rows past MaxShownItems are kept as entries but not read, so they can still be
            // tapped by index.
            if (index >= MaxShownItems)
            {
                return;
            }

            var item = Add("item", list.SelectedItem != null && Equals(list.SelectedItem, cell.BindingContext) ? "*" : string.Empty, list, null);
            item.Index = index;
            item.Value = entry;
            _depth++;
            ReadCell(cell);
            _depth--;
        }

        void ReadCell(Cell cell)
        {
            switch (cell)
            {
                case ViewCell viewCell:
                    if (viewCell.View != null)
                    {
                        Walk(viewCell.View);
                    }

                    break;
                case TextCell textCell:
                    Add("label", textCell.Text, textCell, textCell.AutomationId);
                    if (!string.IsNullOrEmpty(textCell.Detail))
                    {
                        Add("label", textCell.Detail, textCell, null);
                    }

                    break;
                case SwitchCell switchCell:
                    Add("switch", (switchCell.On ? "(on) " : "(off) ") + switchCell.Text, switchCell, switchCell.AutomationId);
                    break;
                case EntryCell entryCell:
                    Add("entry", entryCell.Text, entryCell, entryCell.AutomationId).Note = entryCell.Label;
                    break;
            }
        }

        void ReadItemsView(ItemsView itemsView)
        {
            var carousel = itemsView as CarouselView;
            Add(carousel != null ? "carousel" : "list", carousel != null ? "carousel:" : "list:", itemsView, itemsView.AutomationId);
            _depth++;
            var structured = itemsView as StructuredItemsView;
            if (structured != null)
            {
                ReadHeaderOrFooter(itemsView, "header", structured.Header, structured.HeaderTemplate);
            }

            var items = Items(itemsView).ToList();
            var views = ItemViews(itemsView, "items", items, itemsView.ItemTemplate);
            if (items.Count == 0)
            {
                ReadHeaderOrFooter(itemsView, "empty", itemsView.EmptyView, itemsView.EmptyViewTemplate);
            }

            var selectable = itemsView as SelectableItemsView;
            for (var i = 0; i < items.Count; i++)
            {
                var root = views[i];
                var entry = new ListEntry { Owner = itemsView, Item = items[i], Index = i, Root = root };
                if (root != null)
                {
                    _entries[root] = entry;
                }

                // Unlike a phone's list, which shows whatever scrolls into view, only the first
                // MaxShownItems items are read. Later items still get an entry, so TapItem can
                // reach them.
                if (i >= MaxShownItems)
                {
                    continue;
                }

                var current = carousel != null ? carousel.Position == i : selectable != null && IsSelected(selectable, items[i]);
                var item = Add("item", current ? "*" : string.Empty, itemsView, null);
                item.Index = i;
                item.Value = entry;
                _depth++;
                if (root != null)
                {
                    Walk(root);
                }
                else
                {
                    Add("label", items[i]?.ToString(), itemsView, null);
                }

                _depth--;
            }

            More(items.Count);
            if (structured != null)
            {
                ReadHeaderOrFooter(itemsView, "footer", structured.Footer, structured.FooterTemplate);
            }

            _depth--;
        }

        static bool IsSelected(SelectableItemsView view, object item)
        {
            return view.SelectionMode == SelectionMode.Multiple
                ? view.SelectedItems != null && view.SelectedItems.Contains(item)
                : view.SelectedItem != null && Equals(view.SelectedItem, item);
        }

        /// <summary>Items of a collection view, flattened over groups.</summary>
        static IEnumerable<object> Items(ItemsView itemsView)
        {
            if (itemsView.ItemsSource == null)
            {
                yield break;
            }

            // Grouped sources are flattened into one run of items, and group header and footer
            // templates are never read. On a phone a grouped CollectionView shows a header and
            // footer around each group.
            var grouped = itemsView is GroupableItemsView groupable && groupable.IsGrouped;
            foreach (var item in itemsView.ItemsSource)
            {
                if (grouped && item is IEnumerable group && !(item is string))
                {
                    foreach (var inner in group)
                    {
                        yield return inner;
                    }
                }
                else
                {
                    yield return item;
                }
            }
        }

        void ReadHeaderOrFooter(ItemsView owner, string role, object content, DataTemplate template)
        {
            if (content == null && template == null)
            {
                return;
            }

            if (content is View view && template == null)
            {
                if (view.Parent == null)
                {
                    owner.AddLogicalChild(view);
                }

                Walk(view);
                return;
            }

            var made = template == null ? null : ItemViews(owner, role, new List<object> { content }, template)[0];
            if (made != null)
            {
                Walk(made);
            }
            else if (content != null)
            {
                Add("label", content.ToString(), owner, null);
            }
        }

        /// <summary>
        /// The views for <paramref name="items"/> made from <paramref name="template"/> (null
        /// where it makes no view), reusing those made for the same items at the last reading;
        /// views of items that left are taken out of the owner's logical children.
        /// </summary>
        List<Element> ItemViews(ItemsView owner, string role, List<object> items, DataTemplate template)
        {
            var key = new KeyValuePair<ItemsView, string>(owner, role);
            if (!_itemViews.TryGetValue(key, out var pool))
            {
                pool = new List<KeyValuePair<object, Element>>();
            }

            var made = new List<KeyValuePair<object, Element>>();
            var views = new List<Element>();
            foreach (var item in items)
            {
                var index = pool.FindIndex(pair => ReferenceEquals(pair.Key, item) || (item != null && !item.GetType().IsClass && Equals(pair.Key, item)));
                Element view;
                if (index >= 0)
                {
                    view = pool[index].Value;
                    pool.RemoveAt(index);
                }
                else
                {
                    view = MakeItemView(owner, item, template);
                }

                made.Add(new KeyValuePair<object, Element>(item, view));
                views.Add(view);
            }

            foreach (var stale in pool)
            {
                if (stale.Value != null)
                {
                    owner.RemoveLogicalChild(stale.Value);
                }
            }

            _itemViews[key] = made;
            return views;
        }

        static Element MakeItemView(ItemsView owner, object item, DataTemplate template)
        {
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, owner);
            }

            if (template == null)
            {
                return null;
            }

            var content = template.CreateContent();
            var view = content is ViewCell cell ? cell.View : content as View;
            if (view == null)
            {
                return null;
            }

            view.BindingContext = item;
            owner.AddLogicalChild(view);
            return view;
        }
    }
}
