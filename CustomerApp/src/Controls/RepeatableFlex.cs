/*
 * Flex layout that builds one child view per item of a bound collection from an item template, and
 * can make each child tappable. Children are rebuilt whenever ItemsSource changes, or when the
 * template is set after a source that could not yet be rendered; the doneItemSourceChanged flag
 * links these two paths. If the source raises CollectionChanged, the control subscribes and
 * patches its children in place. Each child gets a TapGestureRecognizer carrying its item as the
 * command parameter, either when it is created or when ItemTapCommand changes later.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Input;

using Xamarin.Forms;

namespace CustomerApp.Controls
{
    [ExcludeFromCodeCoverage]
    public class RepeatableFlex : FlexLayout
    {
        #region Fields

        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(
            nameof(ItemsSource),
            typeof(IEnumerable),
            typeof(RepeatableFlex),
            default(IEnumerable),
            BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) => ItemsChanged(bindable, oldValue, newValue));

        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(
            nameof(ItemTemplate), typeof(DataTemplate), typeof(RepeatableFlex), default(DataTemplate), BindingMode.TwoWay,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                var control = (RepeatableFlex)bindable;
                // Builds only when a source is already bound and ItemsChanged has not yet built
                // children, which happens when ItemsSource was set before any template; passing
                // null as the old value means nothing is unsubscribed.
                if (newValue != null && control.ItemsSource != null && !control.doneItemSourceChanged)
                {
                    ItemsChanged(bindable, null, control.ItemsSource);
                }
            });

        public static readonly BindableProperty ItemTapCommandProperty = BindableProperty.Create(
            nameof(ItemTapCommand), typeof(ICommand), typeof(RepeatableFlex), default(ICommand), BindingMode.TwoWay,
            propertyChanged: ItemTapCommandChanged);

        #endregion Fields

        #region Properties

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set
            {
                if (Equals(ItemsSource, value))
                {
                    return;
                }

                SetValue(ItemsSourceProperty, value);
                OnPropertyChanged();
            }
        }

        public ICommand ItemTapCommand
        {
            get => (ICommand)GetValue(ItemTapCommandProperty);
            set
            {
                if (Equals(ItemTapCommand, value))
                {
                    return;
                }

                SetValue(ItemTapCommandProperty, value);
                OnPropertyChanged();
            }
        }

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set
            {
                if (Equals(ItemTemplate, value))
                {
                    return;
                }

                SetValue(ItemTemplateProperty, value);
                OnPropertyChanged();
            }
        }

        #endregion Properties

        #region Private Read-Only Methods

        private static View CreateChildViewFor(DataTemplate template, object item, BindableObject container)
        {
            // A DataTemplateSelector is resolved per item, so different items can get different
            // templates.
            if (template is DataTemplateSelector selector)
            {
                template = selector.SelectTemplate(item, container);
            }

            // Setting BindingContext on the template gives the created content the item as its
            // binding context, which UpdateCommand later reads as the tap parameter.
            template.SetValue(BindingContextProperty, item);
            var view = (View)template.CreateContent();
            // Children built after the tap command was set get its recognizer here.
            if (container is RepeatableFlex flex && flex.ItemTapCommand != null)
            {
                view.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = flex.ItemTapCommand,
                    CommandParameter = item
                });
            }

            return view;
        }

        private static void ItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RepeatableFlex)bindable;
            // Without a template nothing is built and the flag stays false, so setting
            // ItemTemplate later runs this method with the current source; the collection
            // subscription is also made only then.
            if (control.ItemTemplate == null)
            {
                control.doneItemSourceChanged = false;
                return;
            }

            control.doneItemSourceChanged = true;

            var itemsSource = newValue as IEnumerable;

            // The handler moves from the old collection to the new one, so edits to a replaced
            // collection no longer reach this control.
            if (oldValue is INotifyCollectionChanged observableOld)
            {
                observableOld.CollectionChanged -= control.OnItemsSourceCollectionChanged;
            }

            if (newValue is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged += control.OnItemsSourceCollectionChanged;
            }

            control.Children.Clear();

            if (itemsSource != null)
            {
                foreach (var child in itemsSource)
                {
                    var childView = CreateChildViewFor(control.ItemTemplate, child, control);
                    control.Children.Add(childView);
                }
            }

            control.UpdateChildrenLayout();
            control.InvalidateLayout();
        }

        private static void ItemTapCommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (RepeatableFlex)bindable;
            if (oldValue != newValue && control.ItemsSource != null)
            {
                UpdateCommand(control);
            }
        }

        /// <summary>
        /// Appends a new recognizer to every current child with the child's BindingContext as
        /// parameter; recognizers added before are left in place.
        /// </summary>
        private static void UpdateCommand(RepeatableFlex control)
        {
            foreach (var child in control.Children)
            {
                child.GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = control.ItemTapCommand,
                    CommandParameter = child.BindingContext
                });
            }
        }

        #endregion Private Read-Only Methods

        #region Private Non Read-Only Methods

        /// <summary>
        /// True once ItemsChanged has built children with a template; false when a source arrived
        /// with no template, which tells the ItemTemplate callback to build.
        /// </summary>
        private bool doneItemSourceChanged;

        private void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace uses only the first new item, so a one-item replace at index 2 removes child
            // 2 and inserts the new view at 2. Move actions match no branch and leave children
            // unchanged.
            if (e.Action == NotifyCollectionChangedAction.Replace)
            {
                Children.RemoveAt(e.OldStartingIndex);
                var newitem = e.NewItems[0];
                var itemView = CreateChildViewFor(ItemTemplate, newitem, this);
                Children.Insert(e.NewStartingIndex, itemView);
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    // Items go into consecutive slots from NewStartingIndex: adding two items at
                    // index 3 inserts views at 3 and 4.
                    for (var i = 0; i < e.NewItems.Count; ++i)
                    {
                        var newitem = e.NewItems[i];
                        var itemView = CreateChildViewFor(ItemTemplate, newitem, this);
                        Children.Insert(i + e.NewStartingIndex, itemView);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    // Removes one child at OldStartingIndex, whatever the number of removed items.
                    Children.RemoveAt(e.OldStartingIndex);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Reset)
            {
                // Reset only clears children; no views are rebuilt from the collection's remaining
                // contents.
                Children.Clear();
            }
        }

        #endregion Private Non Read-Only Methods
    }
}
