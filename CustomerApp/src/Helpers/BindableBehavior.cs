/*
 * Behavior base class whose BindingContext follows the element it is attached to, so bindings
 * declared on the behavior resolve against that element's context. OnAttachedTo stores the
 * element, copies a context that is already present and subscribes to later changes.
 * OnDetachingFrom removes that subscription.
 */
using System;
using Xamarin.Forms;

namespace CustomerApp.Helpers
{
    public class BindableBehavior<T> : Behavior<T> where T : BindableObject
    {
        T associatedObject;
        public T AssociatedObject
        {
            get { return associatedObject; }
            private set
            {
                // Setting the same element again raises no PropertyChanged.
                if (Equals(associatedObject, value))
                {
                    return;
                }

                associatedObject = value;
                OnPropertyChanged(nameof(AssociatedObject));
            }
        }

        protected override void OnAttachedTo(T bindable)
        {
            base.OnAttachedTo(bindable);
            AssociatedObject = bindable;
            if (bindable.BindingContext != null)
            {
                BindingContext = bindable.BindingContext;
            }

            bindable.BindingContextChanged += OnBindingContextChanged;
        }

        void OnBindingContextChanged(object sender, EventArgs e)
        {
            OnBindingContextChanged();
        }

        protected override void OnDetachingFrom(T bindable)
        {
            bindable.BindingContextChanged -= OnBindingContextChanged;
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // Reads from AssociatedObject, so it relies on OnAttachedTo having set it first.
            BindingContext = AssociatedObject.BindingContext;
        }
    }
}
