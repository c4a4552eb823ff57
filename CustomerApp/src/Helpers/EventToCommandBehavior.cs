/*
 * Bridges a named event of a view to an ICommand. The event is found by name on the attached
 * view's runtime type, and a delegate to the private OnEvent handler is built for that event's
 * handler type. Subscribing happens on attach and again whenever EventName changes, after the old
 * handler is removed. The event and delegate are kept so the same handler can be taken off on
 * detach.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace CustomerApp.Helpers
{
    /// <summary>
    /// Runs <see cref="Command"/> when the attached view raises the event named
    /// <see cref="EventName"/>, e.g. a list's ItemTapped. The command gets
    /// <see cref="CommandParameter"/> when set, else the tapped item for ItemTapped, else the
    /// event args.
    /// </summary>
    public class EventToCommandBehavior : BindableBehavior<View>
    {
        public static readonly BindableProperty EventNameProperty =
            BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior), null,
                propertyChanged: OnEventNameChanged);

        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior), null);

        /// <summary>
        /// Looked up once for the type. OnEvent takes (object, object), so CreateDelegate can bind
        /// it to handler types whose arguments are reference types.
        /// </summary>
        private static readonly MethodInfo OnEventMethod =
            typeof(EventToCommandBehavior).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);

        /// <summary>
        /// Unsubscribe needs this same delegate instance to remove the handler.
        /// </summary>
        private EventInfo _eventInfo;
        private Delegate _eventHandler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            Subscribe();
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // Runs before the base call, so Unsubscribe still sees the view it subscribed to.
            Unsubscribe();
            base.OnDetachingFrom(bindable);
        }

        /// <summary>
        /// Before attach there is no view, so Subscribe returns early and the name is used later,
        /// on attach.
        /// </summary>
        private static void OnEventNameChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (EventToCommandBehavior)bindable;
            behavior.Unsubscribe();
            behavior.Subscribe();
        }

        private void Subscribe()
        {
            // Nothing happens until the behavior is attached and named. An empty name leaves the
            // view with no handler.
            if (AssociatedObject == null || string.IsNullOrEmpty(EventName))
            {
                return;
            }

            // A name that is no event of the view's type fails at once with an ArgumentException
            // naming both.
            _eventInfo = AssociatedObject.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{nameof(EventToCommandBehavior)}: no event '{EventName}' on {AssociatedObject.GetType().Name}");
            _eventHandler = OnEventMethod.CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(AssociatedObject, _eventHandler);
        }

        private void Unsubscribe()
        {
            if (_eventInfo != null && AssociatedObject != null)
            {
                _eventInfo.RemoveEventHandler(AssociatedObject, _eventHandler);
            }

            _eventInfo = null;
            _eventHandler = null;
        }

        private void OnEvent(object sender, object eventArgs)
        {
            var parameter = CommandParameter
                ?? (eventArgs is ItemTappedEventArgs tapped ? tapped.Item : eventArgs);
            // CanExecute is asked with the same parameter. When there is no command or the answer
            // is false, the event is dropped without a call.
            if (Command != null && Command.CanExecute(parameter))
            {
                Command.Execute(parameter);
            }
        }
    }
}
