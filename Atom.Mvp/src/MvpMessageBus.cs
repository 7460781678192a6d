/*
 * All state is static and guarded by SyncRoot. The dictionary maps each message name to its
 * subscription list, and the sequence counter stamps every new subscription so that equal
 * priorities keep arrival order. Send copies and sorts under the lock and calls subscribers after
 * releasing it.
 */
#region using directives

using System;
using System.Collections.Generic;
using System.Linq;
using NLog;

#endregion

namespace Atom.Mvp
{
    /// <summary>
    /// Process-wide MVP message bus. A message sent with SendMvpMsg reaches every subscriber of
    /// that message name, synchronously on the sender's thread, higher MsgPriority first and, for
    /// equal priorities, in subscription order. A subscriber that throws is logged and skipped, so
    /// the others still receive the message.
    /// </summary>
    internal static class MvpMessageBus
    {
        #region Private fields

        /// <summary>
        /// Guards the dictionary, every list in it and sequence.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private static readonly Dictionary<string, List<Subscription>> Subscriptions = new Dictionary<string, List<Subscription>>(StringComparer.Ordinal);

        private static readonly Logger Log = LogManager.GetLogger(typeof(MvpMessageBus).FullName);

        /// <summary>
        /// Incremented only under SyncRoot. A re-subscription keeps its first number.
        /// </summary>
        private static long sequence;

        #endregion

        #region Public methods

        /// <summary>
        /// Subscribing again to the same message only changes the priority.
        /// </summary>
        public static void Subscribe(IMvpMsgSubscriber subscriber, string message, MsgPriority priority)
        {
            // Null arguments are ignored without an error.
            if (subscriber == null || message == null)
            {
                return;
            }

            lock (SyncRoot)
            {
                if (!Subscriptions.TryGetValue(message, out var list))
                {
                    list = new List<Subscription>();
                    Subscriptions.Add(message, list);
                }

                // Subscribers are matched by reference, not by Equals.
                var existing = list.FirstOrDefault(s => ReferenceEquals(s.Subscriber, subscriber));
                if (existing != null)
                {
                    // Only the priority changes; the subscription keeps its place in subscription
                    // order.
                    existing.Priority = priority;
                }
                else
                {
                    list.Add(new Subscription(subscriber, priority, sequence++));
                }
            }
        }

        public static void Unsubscribe(IMvpMsgSubscriber subscriber, string message)
        {
            lock (SyncRoot)
            {
                if (message != null && Subscriptions.TryGetValue(message, out var list))
                {
                    // Does nothing if the subscriber is not listed. The emptied list stays in the
                    // dictionary.
                    list.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
                }
            }
        }

        public static void UnsubscribeAll(IMvpMsgSubscriber subscriber)
        {
            lock (SyncRoot)
            {
                foreach (var list in Subscriptions.Values)
                {
                    list.RemoveAll(s => ReferenceEquals(s.Subscriber, subscriber));
                }
            }
        }

        public static void Send(string message, object args)
        {
            if (message == null)
            {
                return;
            }

            Subscription[] targets;
            lock (SyncRoot)
            {
                if (!Subscriptions.TryGetValue(message, out var list) || list.Count == 0)
                {
                    return;
                }

                // Snapshot: handlers may subscribe or unsubscribe while the message is dispatched.
                targets = list.OrderByDescending(s => s.Priority).ThenBy(s => s.Order).ToArray();
            }

            // Called outside the lock, so a handler can send, subscribe or unsubscribe without
            // blocking on SyncRoot.
            foreach (var target in targets)
            {
                try
                {
                    target.Subscriber.OnMvpMsgreceived(message, args);
                }
                catch (Exception ex)
                {
                    // The failure is logged with the message name and the subscriber's type, and
                    // the remaining targets are still called.
                    Log.Warn(ex, "MVP message '" + message + "' failed in " + target.Subscriber.GetType().Name + " : " + ex.Message);
                }
            }
        }

        #endregion

        private sealed class Subscription
        {
            public Subscription(IMvpMsgSubscriber subscriber, MsgPriority priority, long order)
            {
                Subscriber = subscriber;
                Priority = priority;
                Order = order;
            }

            public IMvpMsgSubscriber Subscriber { get; }

            /// <summary>
            /// Settable so that a repeated Subscribe can update it in place.
            /// </summary>
            public MsgPriority Priority { get; set; }

            public long Order { get; }
        }
    }
}
