using BridaZa.Stuff.Features.Configuration;
using CommonServiceLocator;
using Unity;
using Prism.Events;

namespace BridaZa.ElementySystemu.IocContainer
{
    /// <summary>
    /// Initializer for IoC Unity.
    ///
    /// Nota: Unity nie inicjalizuje konstruktorów tam gdzie ma jeden parametr, a ten parametr ma wartość Null lub <see cref="Static"/>! Wywala wtedy błąd założenia instancji.
    /// W takich przypadkach można sobie tworzyć ręcznie obiekty.
    /// </summary>
    public static class ServiceLocatorInitializer
    {
        /// <summary>
        /// Must run before anything resolves services through ServiceLocator.
        /// </summary>
        public static void RegisterTypes()
        {
            var container = new UnityContainer();

            // Singletons, so every resolve of these types returns the same instance from this
            // container.
            container.RegisterSingleton<IEventAggregator, EventAggregator>();

            container.RegisterSingleton<EnvironmentVM, EnvironmentVM>();

            // The locator wraps this container, so only types registered above can be resolved
            // through it.
            ServiceLocator.SetLocatorProvider(() => new DalbeBex.Content.Ioc.UnityServiceLocatorAdapter(container));
        }
    }
}
