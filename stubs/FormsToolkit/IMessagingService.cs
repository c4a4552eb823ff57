// Stand-in for the forms toolkit package's messaging contract.
using System;

namespace FormsToolkit
{
    /// <summary>
    /// Publish/subscribe by message name; the sender handed to callbacks is the service.
    /// </summary>
    public interface IMessagingService
    {
        /// <summary>
        /// Calls <paramref name="callback"/> on every argument-less <paramref name="message"/>.
        /// </summary>
        void Subscribe(string message, Action<IMessagingService> callback);

        /// <summary>
        /// Calls <paramref name="callback"/> on every <paramref name="message"/> sent with a
        /// <typeparamref name="TArgs"/>.
        /// </summary>
        void Subscribe<TArgs>(string message, Action<IMessagingService, TArgs> callback);

        /// <summary>
        /// Sends <paramref name="message"/> without argument.
        /// </summary>
        void SendMessage(string message);

        /// <summary>
        /// Sends <paramref name="message"/> with <paramref name="value"/>.
        /// </summary>
        void SendMessage<TArgs>(string message, TArgs value);

        /// <summary>
        /// Removes the argument-less subscriptions to <paramref name="message"/>.
        /// </summary>
        void Unsubscribe(string message);
    }
}
