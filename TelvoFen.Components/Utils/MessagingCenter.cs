/*
 * A publish/subscribe hub keyed by message name, plus TimerUtils for delayed and collapsed calls.
 * Send invokes each subscription registered with exactly the same sender and argument types. It
 * then keeps the latest message for each type pair, so a later Subscribe can replay it at once.
 * TimerUtils keeps named timers in one static dictionary. A repeated call under the same name
 * either replaces the pending call or is dropped, depending on ExecuteMode.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TelvoFen.Components.Utils
{
    public class MessagingCenter:IMessagingCenter
    {

        /// <summary>
        /// Subscriptions per message name. A list can hold subscriptions of any type pair, and Send
        /// filters them by type.
        /// </summary>
        private Dictionary<string, List<IMessageSubscription>> Subscriptions { get; }
        /// <summary>
        /// Last message sent for each name, with one entry per sender and argument type pair, kept
        /// for replay on subscribe.
        /// </summary>
        private readonly ConcurrentDictionary<string, List<IMessage>> _cachedMessages = new ConcurrentDictionary<string, List<IMessage>>();

        public MessagingCenter()
        {
            Subscriptions = new Dictionary<string, List<IMessageSubscription>>();
        }


        public void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
        {
            try
            {
                if (!Subscriptions.ContainsKey(message))
                {
                    Subscriptions[message] = new List<IMessageSubscription>();
                }
                
                foreach (var sub in Subscriptions[message].ToArray())
                {
                    // A throwing callback is swallowed here, so the remaining subscribers still
                    // run and the message is still cached.
                    try
                    {
                        // Matching uses exact generic types. A subscription made through
                        // Subscribe<int> is a MessagingCenterSubscription<object, int>, so it only
                        // receives messages sent with TSender object, such as through
                        // SendAnonymously.
                        if (sub is MessagingCenterSubscription<TSender, TArgs> typedSubscription)
                        {
                            typedSubscription.Callback?.Invoke(sender, args);
                        }
                    }
                    catch (Exception e)
                    {
                        // ignored
                    }
                }

                if (!_cachedMessages.ContainsKey(message))
                {
                    _cachedMessages[message] =  new List<IMessage>();
                }
                else
                {
                    // Earlier messages of the same type pair are removed before the new one is
                    // added, so only the latest is kept: sending 800 and then 1024 as ints leaves
                    // just 1024 to replay.
                    foreach (var cachedMessage in _cachedMessages[message].OfType<Message<TSender, TArgs>>().ToArray())
                    {
                        _cachedMessages[message].Remove(cachedMessage);
                    }
                }

                _cachedMessages[message].Add(new Message<TSender, TArgs>
                {
                    Sender = sender,
                    Arg = args
                });
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        /// <summary>
        /// Sending with the sender typed as object reaches subscribers registered through the
        /// object-sender Subscribe overload.
        /// </summary>
        public void SendAnonymously<TArgs>(object sender, string message, TArgs args)
        {
            Send(sender, message, args);
        }

        public void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback,
            bool _cachedMessage = true) where TSender : class
        {
            try
            {
                var subscription = new MessagingCenterSubscription<TSender, TArgs>
                {
                    Callback = callback,
                    Subscriber = subscriber
                };

                if (!Subscriptions.ContainsKey(message))
                {
                    Subscriptions[message] = new List<IMessageSubscription>();
                }

                Subscriptions[message].Add(subscription);
                
                // With replay off, the subscription is only registered. Otherwise the cached
                // message of the same type pair, if there is one, is delivered straight away on
                // the caller's thread before Subscribe returns.
                if (!_cachedMessage) return;
                
                if (!_cachedMessages.TryGetValue(message, out var messages)) return;

                var msg = messages.OfType<Message<TSender, TArgs>>().FirstOrDefault();

                if (msg != null)
                {
                    callback(msg.Sender, msg.Arg);
                }
            }
            catch (Exception e)
            {
                // ignored
            }
        }

        public void Subscribe<TArgs>(object subscriber, string message, Action<object, TArgs> callback,
            bool cachedMessage = true)
        {
            Subscribe<object, TArgs>(subscriber, message, callback, cachedMessage);
        }

        public void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
        {
            if (!Subscriptions.ContainsKey(message)) return;

            var subscriptions = Subscriptions[message];
            foreach (var toRemove in subscriptions.OfType<MessagingCenterSubscription<TSender, TArgs>>()
                         .Where(s => object.Equals(s.Subscriber, subscriber)).ToArray())
            {
                subscriptions.Remove(toRemove);
            }
        }

        public void Unsubscribe<TArgs>(object subscriber, string message)
        {
            Unsubscribe<object, TArgs>(subscriber, message);
        }

        public void Unsubscribe<TSubscriber>(TSubscriber subscriber) where TSubscriber : class
        {
            try
            {
                foreach (var e in Subscriptions.Values)
                {
                    // Removes the subscriber's entries from every message list. ToArray copies the
                    // matches first, so removing them does not disturb the enumeration.
                    foreach (var messageSubscription in e.Where(messageSubscription =>
                                 messageSubscription.Subscriber.Equals(subscriber)).ToArray())
                    {
                        try
                        {
                            e.Remove(messageSubscription);
                        }
                        catch (Exception exception)
                        {
                            //ignore
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // ignored
            }

        }
    }
    
    class Message<TSender, TArg>: IMessage
        where TSender : class
    {
        public TSender Sender { get; set; }
        public TArg Arg { get; set; }
    }

    class MessagingCenterSubscription<TSender, TArgs> : IMessageSubscription
        where TSender : class
    {
        public Action<TSender, TArgs> Callback { get; init; }

        public object Subscriber { get; set; }
    }
    
    
    /// <summary>
    /// Delays a callback under a name, so repeated calls with that name can be collapsed. All state
    /// lives in the static Data dictionary, which the whole process shares.
    /// </summary>
    public static class TimerUtils
    {

        /// <summary>
        /// CancelFirsInQueue stops a pending timer of the same name and starts a new one, so the
        /// last call wins. CancelLastInQueue keeps the pending timer and drops the new call, so the
        /// first call wins. Debounce and Retry name the first behaviour, Throttle the second.
        /// </summary>
        public enum ExecuteMode
        {
            CancelLastInQueue, CancelFirsInQueue,
            Debounce = CancelFirsInQueue, Retry = CancelFirsInQueue, Throttle = CancelLastInQueue
        }
        static Dictionary<string, System.Timers.Timer> Data = new Dictionary<string, System.Timers.Timer>();

        public static async Task<string> InvokeAsync<TParam>(TimeSpan timeSpan, Func<TParam, Task> callback, string name = null, TParam parameter = default, ExecuteMode executeMode = ExecuteMode.CancelFirsInQueue)
        {
            // Without a name, each call gets a fresh GUID id, so it cannot cancel another call.
            // The id is returned so it can be passed to Stop.
            var id = name ?? Guid.NewGuid().ToString();
            if (executeMode == ExecuteMode.CancelLastInQueue)
            {
                if (HasTimer(name??string.Empty))
                {
                    return id;
                }
            }

            // Any pending timer with this id is stopped and disposed before the new one starts,
            // even when the delay below is zero.
            StopTimerIsRequired(id);

            // A zero delay runs the callback on the thread pool right away and awaits it. It
            // returns an empty string, since no timer is left to stop.
            if (timeSpan.TotalMilliseconds == 0)
            {
                await Task.Run(()=>callback(parameter));
                return string.Empty;
            }

            var newTimer = new System.Timers.Timer { AutoReset = false, Interval = timeSpan.TotalMilliseconds };
            newTimer.Elapsed += async (s, e) =>
            {
                try
                {
                    // A timer stopped through StopTimerIsRequired has already been removed from Data,
                    // so this check keeps its callback from running. Its own entry is removed after the
                    // callback finishes, unless a newer timer has taken the id.
                    if (IsCurrentTimer(id, newTimer))
                    {
                        await Task.Run(()=>callback(parameter));
                    }
                    RemoveIfCurrent(id, newTimer);
                }
                catch (Exception exception)
                {
                    System.Console.WriteLine($"Error timer_Elapsed {exception}");
                }
            };
            lock (Data)
            {
                Data.Add(id, newTimer);
            }
            newTimer.Start();
            
            // Returns once the timer starts; this path does not wait for the callback to finish.
            return id;

        }
        
        public static async Task<string> InvokeSimpleAsync(TimeSpan timeSpan, Func<Task> callback, string name = null, ExecuteMode executeMode = ExecuteMode.CancelFirsInQueue)
        {
            return await InvokeAsync<int>(timeSpan, r => callback(), name, 0, executeMode);
        }

        public static string Invoke<TParam>(TimeSpan timeSpan, Action<TParam> callback, string name = null, TParam parameter = default, ExecuteMode executeMode = ExecuteMode.CancelFirsInQueue)
        {
            var id = name ?? Guid.NewGuid().ToString();
            if (executeMode == ExecuteMode.CancelLastInQueue)
            {
                if (HasTimer(name??string.Empty))
                {
                    return id;
                }
            }

            StopTimerIsRequired(id);

            if (timeSpan.TotalMilliseconds == 0)
            {
                // With a zero delay the callback is queued to the thread pool and not awaited, so
                // Invoke returns before it runs.
                Task.Run(()=>callback(parameter)).ConfigureAwait(false);
                return string.Empty;
            }

            var newTimer = new System.Timers.Timer { AutoReset = false, Interval = timeSpan.TotalMilliseconds };
            newTimer.Elapsed += async (s, e) =>
            {
                try
                {
                    if (IsCurrentTimer(id, newTimer))
                    {
                        await Task.Run(()=>callback(parameter)).ConfigureAwait(false);
                    }
                    RemoveIfCurrent(id, newTimer);
                }
                catch (Exception exception)
                {
                    System.Console.WriteLine($"Error timer_Elapsed {exception}");
                }
            };
            lock (Data)
            {
                Data.Add(id, newTimer);
            }
            newTimer.Start();
            return id;

        }
        
        public static string InvokeSimple(TimeSpan timeSpan, Action callback, string name = null, ExecuteMode executeMode = ExecuteMode.CancelFirsInQueue)
        {
            // Wraps an Action into the parameterised Invoke, using a dummy int argument that the
            // callback ignores.
            return Invoke<int>(timeSpan, r => callback.Invoke(), name, 0, executeMode);
        }

        public static void Stop(string name)
        {
            // Cancels a pending call by name or id; an unknown name does nothing.
            StopTimerIsRequired(name);
        }

        static void StopTimerIsRequired(string id)
        {
            try
            {
                // Stop followed by Dispose releases the timer, and the Data entry is removed
                // either way.
                lock (Data)
                {
                    if (Data.ContainsKey(id))
                    {
                        Data[id].Stop();
                        Data[id].Dispose();
                    }
                    Data.Remove(id);
                }
            }
            catch (Exception exception)
            {

                // ignored
            }
        }

        static bool HasTimer(string id)
        {
            lock (Data)
            {
                return Data.ContainsKey(id);
            }
        }

        static bool IsCurrentTimer(string id, System.Timers.Timer timer)
        {
            lock (Data)
            {
                return Data.TryGetValue(id, out var current) && current == timer;
            }
        }

        static void RemoveIfCurrent(string id, System.Timers.Timer timer)
        {
            lock (Data)
            {
                if (IsCurrentTimer(id, timer))
                {
                    Data.Remove(id);
                }
            }
        }
    }
}
