// Part of the stand-in phone: controls of outside toolkits that the screen reads and taps like
// the built-in ones (the UI kit's check box, the card carousel).
using System;
using System.Linq;
using Xamarin.Forms;
using CardCarousel = PanCardView.CarouselView;
using KitCheckbox = UXDivers.Grial.Checkbox;

namespace ConsoleDevice
{
    sealed partial class ScreenReader
    {
        /// <summary>Shows a toolkit control; true if its children are not to be walked.</summary>
        bool ReadToolkitLeaf(Element element)
        {
            switch (element)
            {
                case KitCheckbox checkbox:
                    // The box is drawn by the control's template; shown here as a check box
                    // followed by its content. A tap reaches the control's own tap gesture.
                    Disabled(Add("checkbox", checkbox.IsChecked ? "[x]" : "[ ]", checkbox, checkbox.AutomationId), checkbox);
                    if (checkbox.Content != null)
                    {
                        Walk(checkbox.Content);
                    }

                    return true;
                case CardCarousel carousel:
                    // One card shows at a time: the carousel's first child; the others (such as
                    // indicators) follow it.
                    var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
                    Add("carousel", $"carousel ({count} items):", carousel, carousel.AutomationId);
                    _depth++;
                    var children = carousel.Children.ToList();
                    if (count > 0 && children.Count > 0)
                    {
                        var item = Add("item", "*", carousel, null);
                        item.Index = carousel.SelectedIndex;
                        _depth++;
                        Walk(children[0]);
                        _depth--;
                        children.RemoveAt(0);
                    }

                    foreach (var child in children)
                    {
                        Walk(child);
                    }

                    _depth--;
                    return true;
                default:
                    return false;
            }
        }
    }

    static partial class PhoneActions
    {
        /// <summary>Taps item <paramref name="index"/> of a toolkit carousel; false if it is not one.</summary>
        static bool TapToolkitItem(Element owner, int index)
        {
            if (!(owner is CardCarousel carousel))
            {
                return false;
            }

            var count = carousel.ItemsSource?.Cast<object>().Count() ?? 0;
            if (index < 0 || index >= count)
            {
                throw new InvalidOperationException($"The carousel has {count} items; there is no item {index}.");
            }

            carousel.SetValueFromRenderer(CardCarousel.SelectedIndexProperty, index);
            return true;
        }
    }
}
