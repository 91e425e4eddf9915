/*
 * Lets code that asks the CommonServiceLocator for services get them from a Unity container.
 * ServiceLocatorImplBase takes the public calls and hands single lookups, by type and optional
 * key, to Resolve and all-instance lookups to ResolveAll.
 */
using System;
using System.Collections.Generic;
using CommonServiceLocator;
using Unity;

namespace DalbeBex.Content.Ioc
{
    /// <summary>
    /// Hands ServiceLocator requests to a Unity container.
    /// </summary>
    public class UnityServiceLocatorAdapter : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocatorAdapter(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return _container.ResolveAll(serviceType);
        }
    }
}
