// Stand-in for the card carousel package's carousel: shows one item of ItemsSource at a time,
// made with ItemTemplate (or the item itself when it is a view); SelectedIndex picks it.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using Xamarin.Forms;

namespace PanCardView
{
    /// <summary>
    /// Shows the item at <see cref="SelectedIndex"/>, built from <see cref="ItemTemplate"/> with
    /// the item as BindingContext, as its first child; other children (such as indicators) stay
    /// on top. Out-of-range indexes wrap when <see cref="IsCyclical"/>, otherwise they are clamped
    /// (while there are no items the index is kept as set).
    /// </summary>
    public class CarouselView : AbsoluteLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource), typeof(IEnumerable), typeof(CarouselView), default(IEnumerable),
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).OnItemsSourceChanged((IEnumerable)oldValue, (IEnumerable)newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(CarouselView), default(DataTemplate),
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).ShowSelectedItem(true));

        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(
            nameof(SelectedIndex), typeof(int), typeof(CarouselView), 0, BindingMode.TwoWay,
            coerceValue: (bindable, value) => ((CarouselView)bindable).CoerceIndex((int)value),
            propertyChanged: (bindable, oldValue, newValue) => ((CarouselView)bindable).ShowSelectedItem(false));

        public static readonly BindableProperty IsCyclicalProperty = BindableProperty.Create(
            nameof(IsCyclical), typeof(bool), typeof(CarouselView), false);

        /// <summary>
        /// These pan flags are stored but nothing here reads them, since this stub has no gestures;
        /// in the package's carousel they decide whether and how the user can pan and swipe between
        /// cards.
        /// </summary>
        public static readonly BindableProperty IsPanSwipeEnabledProperty = BindableProperty.Create(
            nameof(IsPanSwipeEnabled), typeof(bool), typeof(CarouselView), true);

        public static readonly BindableProperty IsPanInteractionEnabledProperty = BindableProperty.Create(
            nameof(IsPanInteractionEnabled), typeof(bool), typeof(CarouselView), true);

        public static readonly BindableProperty IsNextItemPanInteractionEnabledProperty = BindableProperty.Create(
            nameof(IsNextItemPanInteractionEnabled), typeof(bool), typeof(CarouselView), true);

        public static readonly BindableProperty IsPrevItemPanInteractionEnabledProperty = BindableProperty.Create(
            nameof(IsPrevItemPanInteractionEnabled), typeof(bool), typeof(CarouselView), true);

        private View _currentView;
        private object _currentItem;

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        /// <summary>
        /// Index of the shown item; setting it shows that item.
        /// </summary>
        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool IsCyclical
        {
            get => (bool)GetValue(IsCyclicalProperty);
            set => SetValue(IsCyclicalProperty, value);
        }

        public bool IsPanSwipeEnabled
        {
            get => (bool)GetValue(IsPanSwipeEnabledProperty);
            set => SetValue(IsPanSwipeEnabledProperty, value);
        }

        public bool IsPanInteractionEnabled
        {
            get => (bool)GetValue(IsPanInteractionEnabledProperty);
            set => SetValue(IsPanInteractionEnabledProperty, value);
        }

        public bool IsNextItemPanInteractionEnabled
        {
            get => (bool)GetValue(IsNextItemPanInteractionEnabledProperty);
            set => SetValue(IsNextItemPanInteractionEnabledProperty, value);
        }

        public bool IsPrevItemPanInteractionEnabled
        {
            get => (bool)GetValue(IsPrevItemPanInteractionEnabledProperty);
            set => SetValue(IsPrevItemPanInteractionEnabledProperty, value);
        }

        /// <summary>
        /// Number of items in <see cref="ItemsSource"/>.
        /// </summary>
        internal int ItemsCount => ItemsSource?.Cast<object>().Count() ?? 0;

        internal event EventHandler ItemsChanged;

        private int CoerceIndex(int index)
        {
            var count = ItemsCount;
            if (count == 0)
            {
                return index;
            }
            if (IsCyclical)
            {
                return ((index % count) + count) % count;
            }
            return Math.Min(Math.Max(index, 0), count - 1);
        }

        private void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            if (oldValue is INotifyCollectionChanged oldCollection)
            {
                oldCollection.CollectionChanged -= OnItemsCollectionChanged;
            }
            if (newValue is INotifyCollectionChanged newCollection)
            {
                newCollection.CollectionChanged += OnItemsCollectionChanged;
            }
            OnItemsChanged();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnItemsChanged();
        }

        private void OnItemsChanged()
        {
            // Re-apply the index against the new item count, then show what it points at.
            CoerceValue(SelectedIndexProperty);
            ShowSelectedItem(false);
            ItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The shown view is swapped at once, with no slide animation and no neighbouring cards,
        /// unlike the package's carousel, which moves cards as the user pans.
        /// </summary>
        private void ShowSelectedItem(bool rebuild)
        {
            var items = ItemsSource?.Cast<object>().ToList();
            var index = SelectedIndex;
            var hasItem = items != null && index >= 0 && index < items.Count;
            var item = hasItem ? items[index] : null;
            if (!rebuild && _currentView != null && hasItem && ReferenceEquals(item, _currentItem))
            {
                return;
            }

            if (_currentView != null)
            {
                Children.Remove(_currentView);
                _currentView = null;
            }
            _currentItem = item;
            if (!hasItem)
            {
                return;
            }

            // An item that is a view is shown as it is, in the carousel's binding context.
            var view = item as View;
            if (view == null)
            {
                var template = ItemTemplate;
                if (template is DataTemplateSelector selector)
                {
                    template = selector.SelectTemplate(item, this);
                }
                var content = template?.CreateContent();
                view = content as View ?? (content as ViewCell)?.View ?? new Label { Text = item?.ToString() };
                view.BindingContext = item;
            }
            SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
            _currentView = view;
            Children.Insert(0, view);
        }
    }
}
