/*
 * A Prism pub/sub event that accepts only publisher-thread subscriptions, so every handler runs
 * synchronously inside Publish.
 */
using System;
using Prism.Events;

namespace BridaZa.Stuff.PrismStuff.EventBases;

public class SynchronousEvent<TPayload> : PubSubEvent<TPayload> {
    public override SubscriptionToken Subscribe(
        Action<TPayload> action,
        ThreadOption threadOption,
        bool keepSubscriberReferenceAlive,
        Predicate<TPayload> filter) {
        // Any other thread option, such as UI or background thread, throws before anything is
        // registered.
        if (threadOption is not ThreadOption.PublisherThread) {
            throw new InvalidOperationException();
        }

        return base.Subscribe(action, threadOption, keepSubscriberReferenceAlive, filter);
    }
}
