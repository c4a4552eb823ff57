// Part of the stand-in phone: what a touch does, as a platform renderer reports it to
// Xamarin.Forms (button clicks, tap gestures, row taps, selection, toggles, typed text, the back
// button, tab selection). Runs on the main thread.
using System;
using System.Collections.Generic;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using MapView = Xamarin.Forms.GoogleMaps.Map;

namespace ConsoleDevice
{
    static partial class PhoneActions
    {
        static readonly string[] TouchKinds = { "button", "toolbar", "switch", "checkbox", "tap", "label", "picker", "entry", "busy" };

        public static void Tap(ScreenReader reader, Screen screen, string target)
        {
            var item = Find(screen, target);
            if (item?.Kind == "toolbar")
            {
                var toolbarItem = (ToolbarItem)item.Value;
                if (!toolbarItem.IsEnabled)
                {
                    throw new InvalidOperationException($"\"{target}\" is disabled.");
                }

                ((IMenuItemController)toolbarItem).Activate();
                return;
            }

            var element = item?.Element ?? reader.VisibleElements.FirstOrDefault(visible => visible.AutomationId == target);
            if (element == null)
            {
                if (TapTabTitle(target))
                {
                    return;
                }

                throw new InvalidOperationException($"Nothing on the screen is \"{target}\".");
            }

            TapElement(reader, element, target);
        }

        /// <summary>The item shown with AutomationId <paramref name="target"/>, else with that text.</summary>
        static ScreenItem Find(Screen screen, string target)
        {
            // A label that only shows the same text as a button comes after the button.
            var items = screen.Items.Where(item => item.Element != null || item.Kind == "toolbar").OrderBy(item => item.Kind == "label").ToList();
            return items.FirstOrDefault(item => item.AutomationId == target)
                ?? items.FirstOrDefault(item => TouchKinds.Contains(item.Kind) && item.Text == target)
                ?? items.FirstOrDefault(item => TouchKinds.Contains(item.Kind) && string.Equals(item.Text, target, StringComparison.OrdinalIgnoreCase));
        }

        static void TapElement(ScreenReader reader, Element element, string target)
        {
            // A disabled label takes no touch: it goes on to the gesture of the view holding it.
            if (element is VisualElement visual && !visual.IsEnabled && !(element is Label))
            {
                // A real phone ignores a tap on a disabled control, but here the tap fails with an
                // error instead.
                throw new InvalidOperationException($"\"{target}\" is disabled.");
            }

            switch (element)
            {
                case Button button:
                    ((IButtonController)button).SendClicked();
                    return;
                case ImageButton imageButton:
                    imageButton.SendClicked();
                    return;
                case Switch toggle:
                    toggle.SetValueFromRenderer(Switch.IsToggledProperty, !toggle.IsToggled);
                    return;
                case CheckBox checkBox:
                    checkBox.SetValueFromRenderer(CheckBox.IsCheckedProperty, !checkBox.IsChecked);
                    return;
                case SwitchCell switchCell:
                    switchCell.SetValueFromRenderer(SwitchCell.OnProperty, !switchCell.On);
                    return;
            }

            for (var current = element; current != null && !(current is Page); current = current.Parent)
            {
                if (current is View view)
                {
                    var gestures = view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                    if (gestures.Count > 0)
                    {
                        foreach (var gesture in gestures)
                        {
                            // Every tap gesture on the view fires, whatever its
                            // NumberOfTapsRequired, where a real single tap fires only the
                            // gestures that need one tap.
                            gesture.SendTapped(view);
                        }

                        return;
                    }
                }

                var entry = reader.EntryOf(current);
                if (entry != null && entry.Root == current)
                {
                    TapEntry(entry);
                    return;
                }
            }

            // On a real phone a tap on a view that takes no touch passes silently; here it throws.
            throw new InvalidOperationException($"\"{target}\" is shown but does not respond to a tap.");
        }

        static bool TapTabTitle(string target)
        {
            var tabbed = ScreenReader.ShownPages().OfType<TabbedPage>().FirstOrDefault();
            var page = tabbed?.Children.FirstOrDefault(child => string.Equals(child.Title, target, StringComparison.OrdinalIgnoreCase));
            if (page == null)
            {
                return false;
            }

            tabbed.CurrentPage = page;
            return true;
        }

        /// <summary>
        /// The list, carousel or map named <paramref name="owner"/>: by AutomationId, else by kind
        /// and place: "list" (or "list1") is the first list shown, "list2" the second, and so on.
        /// </summary>
        public static ScreenItem FindOwner(Screen screen, string owner)
        {
            var owners = screen.Items.Where(item => item.Kind == "list" || item.Kind == "carousel" || item.Kind == "map").ToList();
            var byId = owners.FirstOrDefault(item => item.AutomationId == owner);
            if (byId != null)
            {
                return byId;
            }

            var kind = owner.TrimEnd('0', '1', '2', '3', '4', '5', '6', '7', '8', '9').ToLowerInvariant();
            var place = kind.Length == owner.Length ? 1 : int.Parse(owner.Substring(kind.Length));
            return owners.Where(item => item.Kind == kind).Skip(place - 1).FirstOrDefault();
        }

        public static void TapItem(ScreenReader reader, Screen screen, string owner, int index)
        {
            var ownerItem = FindOwner(screen, owner) ?? throw new InvalidOperationException($"No list, carousel or map on the screen is \"{owner}\".");
            if (ownerItem.Element is VisualElement visual && !visual.IsEnabled)
            {
                throw new InvalidOperationException($"\"{owner}\" is disabled.");
            }

            if (ownerItem.Element is MapView map)
            {
                var pins = map.Pins.ToList();
                if (index < 0 || index >= pins.Count)
                {
                    throw new InvalidOperationException($"The map has {pins.Count} pins; there is no pin {index}.");
                }

                map.SendPinClicked(pins[index]);
                return;
            }

            if (TapToolkitItem(ownerItem.Element, index))
            {
                return;
            }

            var entry = reader.EntryOf(ownerItem.Element, index)
                ?? throw new InvalidOperationException($"\"{owner}\" has no item {index}.");
            TapEntry(entry);
        }

        static void TapEntry(ListEntry entry)
        {
            switch (entry.Owner)
            {
                case ListView list:
                    if (entry.Group >= 0)
                    {
                        list.NotifyRowTapped(entry.Group, entry.InGroup, entry.Cell);
                    }
                    else
                    {
                        list.NotifyRowTapped(entry.Index, entry.Cell);
                    }

                    return;
                case CarouselView carousel:
                    carousel.SetValueFromRenderer(CarouselView.PositionProperty, entry.Index);
                    return;
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Single:
                    selectable.SetValueFromRenderer(SelectableItemsView.SelectedItemProperty, entry.Item);
                    return;
                case SelectableItemsView selectable when selectable.SelectionMode == SelectionMode.Multiple:
                    var selected = (selectable.SelectedItems ?? new List<object>()).ToList();
                    if (!selected.Remove(entry.Item))
                    {
                        selected.Add(entry.Item);
                    }

                    selectable.SelectedItems = selected;
                    return;
            }

            if (entry.Root is View root && root.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
            {
                foreach (var gesture in root.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
                {
                    gesture.SendTapped(root);
                }

                return;
            }

            // A real phone does nothing when an item is tapped in a list whose selection mode is
            // None; here that tap throws.
            throw new InvalidOperationException($"Item {entry.Index} cannot be selected (its list's selection mode is None).");
        }

        public static void Type(Screen screen, string target, string text)
        {
            var fields = screen.Items.Where(item => item.Kind == "entry" || item.Kind == "picker").ToList();
            var field = fields.FirstOrDefault(item => item.AutomationId == target)
                ?? fields.FirstOrDefault(item => string.Equals(item.Note, target, StringComparison.OrdinalIgnoreCase))
                ?? throw new InvalidOperationException($"No entry or picker on the screen is \"{target}\".");
            var element = field.Element;
            if (element is VisualElement visual && !visual.IsEnabled)
            {
                throw new InvalidOperationException($"\"{target}\" is disabled.");
            }

            switch (element)
            {
                case InputView input:
                    // The whole text arrives in one step between focusing and unfocusing, so there
                    // is one TextChanged and no Completed, where a real keyboard changes the text
                    // once per keystroke.
                    input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
                    input.SetValueFromRenderer(InputView.TextProperty, text);
                    input.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
                    return;
                case EntryCell entryCell:
                    entryCell.SetValueFromRenderer(EntryCell.TextProperty, text);
                    return;
                case Picker picker:
                    var index = picker.Items.IndexOf(picker.Items.FirstOrDefault(item => string.Equals(item, text, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0)
                    {
                        throw new InvalidOperationException($"\"{target}\" has no item \"{text}\"; its items: {string.Join(", ", picker.Items)}.");
                    }

                    picker.SetValueFromRenderer(Picker.SelectedIndexProperty, index);
                    return;
                case DatePicker datePicker:
                    datePicker.SetValueFromRenderer(DatePicker.DateProperty, DateTime.Parse(text));
                    return;
                case TimePicker timePicker:
                    timePicker.SetValueFromRenderer(TimePicker.TimeProperty, TimeSpan.Parse(text));
                    return;
                default:
                    throw new InvalidOperationException($"\"{target}\" does not take text.");
            }
        }

        public static void Back()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                {
                    PopupNavigation.Instance.PopAsync();
                }

                return;
            }

            var application = Application.Current ?? throw new InvalidOperationException("No app runs on the phone.");
            var main = application.MainPage ?? throw new InvalidOperationException("The app shows no page.");
            var modal = main.Navigation.ModalStack.LastOrDefault();
            if (modal != null)
            {
                if (!modal.SendBackButtonPressed())
                {
                    main.Navigation.PopModalAsync();
                }

                return;
            }

            if (!main.SendBackButtonPressed())
            {
                // When no page handles Back, a real phone would close the app; here that is an
                // error and the app stays shown.
                throw new InvalidOperationException("Nothing to go back to (the phone would leave the app).");
            }
        }

        public static void Tab(int index)
        {
            var tabbed = ScreenReader.ShownPages().OfType<TabbedPage>().FirstOrDefault()
                ?? throw new InvalidOperationException("No tabs are shown.");
            if (index < 0 || index >= tabbed.Children.Count)
            {
                throw new InvalidOperationException($"There are {tabbed.Children.Count} tabs; there is no tab {index}.");
            }

            tabbed.CurrentPage = tabbed.Children[index];
        }
    }
}
