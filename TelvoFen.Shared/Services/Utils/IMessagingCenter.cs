/*
 * Publish/subscribe contract keyed by a message string: Send and the two-type Subscribe type the
 * sender as a class, while SendAnonymously and Subscribe<TArgs> pass it as object.
 */
using System;

namespace TelvoFen.Shared.Services.Utils
{
    public interface IMessagingCenter
    {
        public void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;
        public void SendAnonymously<TArgs>(object sender, string message, TArgs args);
        public void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) where TSender : class;
        public void Subscribe<TArgs>(object subscriber, string message, Action<object, TArgs> callback);
        /// <summary>
        /// Each Unsubscribe overload mirrors a Subscribe overload by its type parameters and
        /// message.
        /// </summary>
        public void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;
        public void Unsubscribe<TArgs>(object subscriber, string message);
        /// <summary>
        /// This overload takes only the subscriber, with no message name.
        /// </summary>
        public void Unsubscribe<TSubscriber>(TSubscriber subscriber) where TSubscriber : class;
    }
}
