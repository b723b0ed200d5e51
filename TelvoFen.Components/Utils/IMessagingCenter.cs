namespace TelvoFen.Components.Utils;

/// <summary>
/// Interface for the messaging center
/// </summary>
public interface IMessagingCenter
{
    /// <summary>
    /// Send the message
    /// </summary>
    /// <typeparam name="TSender">The sender.</typeparam>
    /// <typeparam name="TArgs">The arguments.</typeparam>
    /// <param name="sender">The instance of TSender.</param>
    /// <param name="message">The message.</param>
    /// <param name="args">The arguments.</param>
    void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class;

    /// <summary>
    /// Sends an anonymous message.
    /// </summary>
    /// <typeparam name="TArgs">The type of the arguments.</typeparam>
    /// <param name="sender">The source.</param>
    /// <param name="message">The message.</param>
    /// <param name="args">The arguments.</param>
    void SendAnonymously<TArgs>(object sender, string message, TArgs args);

    /// <summary>
    /// Subscribe for any message sending
    /// </summary>
    /// <typeparam name="TSender">The sender.</typeparam>
    /// <typeparam name="TArgs">The arguments.</typeparam>
    /// <param name="subscriber">The subscriber.</param>
    /// <param name="message">The message.</param>
    /// <param name="callback">The callback.</param>
    /// <param name="cachedMessage"> Define whether need to store the subscription or not</param>
    void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback, bool cachedMessage = true) where TSender : class;

    /// <summary>
    /// Subscribes the specified subscriber.
    /// </summary>
    /// <typeparam name="TArgs">The type of the arguments.</typeparam>
    /// <param name="subscriber">The subscriber.</param>
    /// <param name="message">The message.</param>
    /// <param name="callback">The callback.</param>
    /// <param name="cachedMessage">if set to <c>true</c> [cached message].</param>
    void Subscribe<TArgs>(object subscriber, string message, Action<object, TArgs> callback, bool cachedMessage = true);

    /// <summary>
    /// Unsubscribe
    /// </summary>
    /// <typeparam name="TSender">The sender.</typeparam>
    /// <typeparam name="TArgs">The arguments.</typeparam>
    /// <param name="subscriber">The subscriber.</param>
    /// <param name="message">The message.</param>
    void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class;


    /// <summary>
    /// Unsubscribes the specified subscriber.
    /// </summary>
    /// <typeparam name="TArgs">The type of the arguments.</typeparam>
    /// <param name="subscriber">The subscriber.</param>
    /// <param name="message">The message.</param>
    void Unsubscribe<TArgs>(object subscriber, string message);

    /// <summary>
    /// Unsubscribe
    /// </summary>
    /// <typeparam name="TSubscriber">The type of subscriber.</typeparam>
    /// <param name="subscriber">The subscriber.</param>
    void Unsubscribe<TSubscriber>(TSubscriber subscriber) where TSubscriber : class;
}
