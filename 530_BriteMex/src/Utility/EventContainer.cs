using System;
using System.Collections.Generic;
using System.Reflection;

namespace BriteMex.Utility
{
    /// <summary>
    /// Attaches handlers to events of other objects by event name and remembers them, so that
    /// RemoveAll (or Dispose) detaches them all again.
    /// </summary>
    public class EventContainer : IDisposable
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        /// <summary>
        /// Attaches handler to the event eventName of source. Throws ArgumentException when source
        /// has no such event.
        /// </summary>
        public void Add(object source, string eventName, Delegate handler)
        {
            EventInfo eventInfo = GetEvent(source, eventName);
            eventInfo.AddEventHandler(source, handler);
            lock (subscriptions)
                subscriptions.Add(new Subscription(source, eventInfo, handler));
        }

        /// <summary>
        /// As Add; with onlyOnce a handler already attached through this container is not attached again.
        /// </summary>
        public void Add(object source, string eventName, Delegate handler, bool onlyOnce)
        {
            if (!onlyOnce || !Contains(source, eventName, handler))
                Add(source, eventName, handler);
        }

        /// <summary>
        /// Detaches a handler attached with Add.
        /// </summary>
        public void Remove(object source, string eventName, Delegate handler)
        {
            Subscription subscription;
            lock (subscriptions)
            {
                subscription = subscriptions.Find(s => s.Matches(source, eventName, handler));
                if (subscription == null)
                    return;
                subscriptions.Remove(subscription);
            }
            subscription.Event.RemoveEventHandler(source, handler);
        }

        /// <summary>
        /// True when the handler is attached to the event through this container.
        /// </summary>
        public bool Contains(object source, string eventName, Delegate handler)
        {
            lock (subscriptions)
                return subscriptions.Exists(s => s.Matches(source, eventName, handler));
        }

        /// <summary>
        /// Detaches every handler attached through this container.
        /// </summary>
        public void RemoveAll()
        {
            Subscription[] all;
            lock (subscriptions)
            {
                all = subscriptions.ToArray();
                subscriptions.Clear();
            }
            foreach (Subscription subscription in all)
                subscription.Event.RemoveEventHandler(subscription.Source, subscription.Handler);
        }

        public void Dispose()
        {
            RemoveAll();
        }

        private static EventInfo GetEvent(object source, string eventName)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            EventInfo eventInfo = source.GetType().GetEvent(eventName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (eventInfo == null)
                throw new ArgumentException(string.Format("{0} has no event {1}", source.GetType().FullName, eventName), "eventName");
            return eventInfo;
        }

        private sealed class Subscription
        {
            public Subscription(object source, EventInfo eventInfo, Delegate handler)
            {
                Source = source;
                Event = eventInfo;
                Handler = handler;
            }

            public object Source { get; private set; }
            public EventInfo Event { get; private set; }
            public Delegate Handler { get; private set; }

            public bool Matches(object source, string eventName, Delegate handler)
            {
                return ReferenceEquals(Source, source) && Event.Name == eventName && Equals(Handler, handler);
            }
        }
    }
}
