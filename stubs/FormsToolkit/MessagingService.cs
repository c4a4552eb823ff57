// Stand-in for the forms toolkit package's messaging service.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FormsToolkit
{
    /// <summary>
    /// The process-wide messaging service. A message reaches the subscriptions made for the same
    /// name and the same argument type (none, or exactly <c>TArgs</c>), synchronously on the
    /// sender's thread, in subscription order. Subscriptions add up; a subscription removed while
    /// a message is being delivered gets no further deliveries.
    /// </summary>
    public class MessagingService : IMessagingService
    {
        private static readonly Lazy<MessagingService> _current =
            new Lazy<MessagingService>(() => new MessagingService());

        private readonly object _gate = new object();

        private readonly List<Subscription> _subscriptions = new List<Subscription>();

        /// <summary>
        /// The single messaging service.
        /// </summary>
        public static IMessagingService Current => _current.Value;

        /// <inheritdoc />
        public void Subscribe(string message, Action<IMessagingService> callback)
        {
            Add(message, null, callback);
        }

        /// <inheritdoc />
        public void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback)
        {
            Add(message, typeof(TArgs), callback);
        }

        /// <inheritdoc />
        public void SendMessage(string message)
        {
            foreach (var subscription in Matching(message, null))
            {
                if (IsLive(subscription))
                {
                    ((Action<IMessagingService>)subscription.Callback)(this);
                }
            }
        }

        /// <inheritdoc />
        public void SendMessage<TArgs>(string message, TArgs value)
        {
            foreach (var subscription in Matching(message, typeof(TArgs)))
            {
                if (IsLive(subscription))
                {
                    ((Action<IMessagingService, TArgs>)subscription.Callback)(this, value);
                }
            }
        }

        /// <inheritdoc />
        public void Unsubscribe(string message)
        {
            lock (_gate)
            {
                _subscriptions.RemoveAll(s => s.Message == message && s.ArgumentType == null);
            }
        }

        private void Add(string message, Type argumentType, Delegate callback)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            if (callback == null)
            {
                throw new ArgumentNullException(nameof(callback));
            }

            lock (_gate)
            {
                _subscriptions.Add(new Subscription(message, argumentType, callback));
            }
        }

        private List<Subscription> Matching(string message, Type argumentType)
        {
            lock (_gate)
            {
                return _subscriptions.Where(s => s.Message == message && s.ArgumentType == argumentType).ToList();
            }
        }

        private bool IsLive(Subscription subscription)
        {
            lock (_gate)
            {
                return _subscriptions.Contains(subscription);
            }
        }

        private sealed class Subscription
        {
            public Subscription(string message, Type argumentType, Delegate callback)
            {
                Message = message;
                ArgumentType = argumentType;
                Callback = callback;
            }

            public string Message { get; }

            public Type ArgumentType { get; }

            public Delegate Callback { get; }
        }
    }
}
