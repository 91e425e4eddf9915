/*
 * Wraps the type's provider, so the descriptor keeps the base properties and events and adds a
 * "Changed" event for each property. Subscribing to such an event attaches a filtering handler to
 * the component's PropertyChanged. Unsubscribing finds that same handler again in a shared table
 * keyed by component and delegate and detaches it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace CalviDor.DisfluencyAnalyzer {
    /// <summary>
    /// Mono's Windows Forms data binding updates a control only on a "{Property}Changed" event of
    /// the source, not on INotifyPropertyChanged. Program registers this provider under Mono, so
    /// the Analyzer's PropertyChanged is offered to the bindings as such events.
    /// </summary>
    internal class MonoBindingProvider : TypeDescriptionProvider {
        /// <summary>
        /// The parent is the provider in place when this one is built, so base calls return the
        /// type's usual descriptions.
        /// </summary>
        public MonoBindingProvider(Type type) : base(TypeDescriptor.GetProvider(type)) { }

        public override ICustomTypeDescriptor GetTypeDescriptor(Type objectType, object instance) {
            return new Descriptor(base.GetTypeDescriptor(objectType, instance));
        }

        private class Descriptor : CustomTypeDescriptor {
            public Descriptor(ICustomTypeDescriptor parent) : base(parent) { }

            public override EventDescriptorCollection GetEvents(Attribute[] attributes) {
                var events = base.GetEvents(attributes).Cast<EventDescriptor>().ToList();
                // Adds one event per property of this same descriptor, whether or not the Analyzer
                // ever raises a change for that property. For example, Text gives TextChanged.
                foreach (PropertyDescriptor property in GetProperties())
                    events.Add(new ChangedEvent(property.Name));
                return new EventDescriptorCollection(events.ToArray());
            }

            public override EventDescriptorCollection GetEvents() {
                return GetEvents(null);
            }
        }

        private class ChangedEvent : EventDescriptor {
            /// <summary>
            /// The table is static, so it serves every ChangedEvent and every component. Each key
            /// pairs a component with a binding's delegate.
            /// </summary>
            private static readonly Dictionary<Tuple<object, Delegate>, PropertyChangedEventHandler> Handlers =
                new Dictionary<Tuple<object, Delegate>, PropertyChangedEventHandler>();
            private readonly string _property;

            public ChangedEvent(string property) : base(property + "Changed", null) {
                _property = property;
            }

            public override Type ComponentType => typeof(Analyzer);
            public override Type EventType => typeof(EventHandler);
            public override bool IsMulticast => true;

            public override void AddEventHandler(object component, Delegate value) {
                // Forwards only changes named for this property. PropertyChanged for Text fires
                // TextChanged, while a null or empty name fires nothing.
                PropertyChangedEventHandler handler = (sender, e) => {
                    if (e.PropertyName == _property) ((EventHandler) value)(sender, EventArgs.Empty);
                };
                // The wrapper is kept so that removal can detach this same handler; a new lambda
                // would not match the subscribed one.
                Handlers[Tuple.Create(component, value)] = handler;
                ((INotifyPropertyChanged) component).PropertyChanged += handler;
            }

            public override void RemoveEventHandler(object component, Delegate value) {
                var key = Tuple.Create(component, value);
                // A pair that was never added is ignored.
                if (!Handlers.TryGetValue(key, out var handler)) return;
                ((INotifyPropertyChanged) component).PropertyChanged -= handler;
                Handlers.Remove(key);
            }
        }
    }
}
