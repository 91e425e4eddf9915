/*
 * Tracks every registered component and exposes, as Components, only those currently to be shown.
 * It listens to each component's PropertyChanged and, on any change, adds the component to the
 * shown set or removes it according to ShowComponent and IsEnabled. Lookups by name or type always
 * search the full list, whether a component is shown or not.
 */
using DalbeBex.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DalbeBex.Content.DockWindows.Components
{
    public class KComponentsManager
    {
        private KObservableCollection<IKComponent> _components;
        private List<IKComponent> _componentsAll;
        public ReadOnlyObservableCollection<IKComponent> Components { get; }

        public KComponentsManager()
        {
            _componentsAll = new List<IKComponent>();
            // ComparisonItems is handed to the collection so that shown components can be ordered
            // by ascending OrderOnScreen.
            _components = new KObservableCollection<IKComponent>(ComparisonItems);
            Components = new ReadOnlyObservableCollection<IKComponent>(_components);
        }

        public void AddComponent(IKComponent component)
        {
            component.PropertyChanged += Component_PropertyChanged;
            _componentsAll.Add(component);

            // On first add only ShowComponent is checked; IsEnabled is first taken into account on
            // the component's next property change.
            if (component.ShowComponent)
                _components.Add(component);
            
        }

        public bool HasComponent(string name)
        {
            return _componentsAll.Any(x => string.Equals(x.Identifier, name));
        }

        public IKComponent? GetComponent(string name)
        {
            return _componentsAll.FirstOrDefault(x => string.Equals(x.Identifier, name));
        }

        public T? GetComponent<T>(string name) where T : IKComponent
        {
            // A component found under that name but not of type T makes the cast throw
            // InvalidCastException; a missing name gives the default.
            return (T?)GetComponent(name);
        }

        public T? GetComponent<T>() where T : IKComponent
        {
            // Returns the first registered component of type T, in registration order.
            var component = _componentsAll.FirstOrDefault(x => x is T);

            if (component == null)
                return default;

            return (T)component;
        }

        public void RemoveComponent(string name)
        {
            if (!HasComponent(name))
                return;

            var component = GetComponent(name);

            if (component == null)
                return;

            _componentsAll.Remove(component);

            if (_components.Contains(component))
                _components.Remove(component);

            // Unsubscribing stops later property changes from putting the removed component back
            // into the shown set.
            component.PropertyChanged -= Component_PropertyChanged;
        }

        private void Component_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is IKComponent item)
            {

                // Any property change re-evaluates membership, so setting IsEnabled to false hides
                // the component, and setting it back to true shows it again if ShowComponent is
                // still true.
                if (item.ShowComponent && item.IsEnabled)
                {
                    if (!_components.Contains(item))
                        _components.Add(item);
                }
                else if (_components.Contains(item))
                {
                    _components.Remove(item);
                }

            }
        }

        private int ComparisonItems(IKComponent x, IKComponent y)
        {
            var valX = x.OrderOnScreen;
            var valY = y.OrderOnScreen;

            // Lower OrderOnScreen sorts first: bookmarks at 40 come before the helper panel at 50,
            // and the content at int.MaxValue comes last.
            if (valX < valY)
                return -1;
            else if (valX > valY)
                return 1;

            return 0;
        }
    }
}
