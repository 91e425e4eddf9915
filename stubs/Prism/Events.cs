// Stand-in for Prism.Events (Prism library, not served here): the event aggregator and
// PubSubEvent with the thread options and filters the files pass.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace Prism.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();
        private readonly SynchronizationContext syncContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                if (!events.TryGetValue(typeof(TEventType), out EventBase existing))
                {
                    existing = new TEventType { SynchronizationContext = syncContext };
                    events[typeof(TEventType)] = existing;
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>
    /// Prism's SubscriptionToken is disposable and its Dispose unsubscribes. This stub's token has
    /// no members, so a subscription goes away only through Unsubscribe or when its weakly held
    /// target has been collected.
    /// </summary>
    public class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SynchronizationContext SynchronizationContext { get; set; }

        protected class Subscription
        {
            public SubscriptionToken Token;
            public ThreadOption ThreadOption;
            public object StrongTarget;
            public WeakReference WeakTarget;
            public MethodInfo Method;
            public Delegate Filter;

            public bool IsAlive => Method.IsStatic || StrongTarget != null || WeakTarget.IsAlive;

            public object Target => StrongTarget ?? WeakTarget?.Target;
        }

        protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Delegate filter)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            if (threadOption == ThreadOption.UIThread && SynchronizationContext == null)
                throw new InvalidOperationException("To use the UIThread option the event aggregator must be made on the UI thread.");
            var subscription = new Subscription
            {
                Token = new SubscriptionToken(),
                ThreadOption = threadOption,
                Method = action.Method,
                Filter = filter,
            };
            if (keepSubscriberReferenceAlive || action.Target == null) subscription.StrongTarget = action.Target;
            else subscription.WeakTarget = new WeakReference(action.Target);
            lock (subscriptions) subscriptions.Add(subscription);
            return subscription.Token;
        }

        protected void InternalPublish(params object[] arguments)
        {
            List<Subscription> current;
            lock (subscriptions)
            {
                subscriptions.RemoveAll(s => !s.IsAlive);
                current = subscriptions.ToList();
            }
            foreach (Subscription s in current)
            {
                object target = s.Method.IsStatic ? null : s.Target;
                if (!s.Method.IsStatic && target == null) continue;
                if (s.Filter != null && !(bool)s.Filter.DynamicInvoke(arguments)) continue;
                Action call = () => s.Method.Invoke(target, arguments);
                switch (s.ThreadOption)
                {
                    case ThreadOption.UIThread:
                        // When the publisher already runs on the captured context, this stub calls
                        // the subscriber at once. Prism posts a UIThread call to the context even
                        // then, so there it runs later.
                        if (SynchronizationContext == SynchronizationContext.Current) call();
                        else SynchronizationContext.Post(_ => call(), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(call);
                        break;
                    default:
                        call();
                        break;
                }
            }
        }

        public virtual void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions) subscriptions.RemoveAll(s => s.Token == token);
        }

        protected void InternalUnsubscribe(Delegate action)
        {
            lock (subscriptions)
                subscriptions.RemoveAll(s => s.Method == action.Method && ReferenceEquals(s.Target, action.Target));
        }

        public bool Contains(SubscriptionToken token)
        {
            lock (subscriptions) return subscriptions.Any(s => s.Token == token);
        }
    }

    public class PubSubEvent : EventBase
    {
        public SubscriptionToken Subscribe(Action action)
            => Subscribe(action, ThreadOption.PublisherThread, false);

        public virtual SubscriptionToken Subscribe(Action action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive, null);

        public virtual void Publish() => InternalPublish();

        public virtual void Unsubscribe(Action subscriber) => InternalUnsubscribe(subscriber);
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public SubscriptionToken Subscribe(Action<TPayload> action)
            => Subscribe(action, ThreadOption.PublisherThread, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
            => Subscribe(action, threadOption, false, null);

        public SubscriptionToken Subscribe(Action<TPayload> action, bool keepSubscriberReferenceAlive)
            => Subscribe(action, ThreadOption.PublisherThread, keepSubscriberReferenceAlive, null);

        public virtual SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
            => InternalSubscribe(action, threadOption, keepSubscriberReferenceAlive, filter);

        public virtual void Publish(TPayload payload) => InternalPublish(payload);

        public virtual void Unsubscribe(Action<TPayload> subscriber) => InternalUnsubscribe(subscriber);
    }
}
