// Stand-in for Unity 2/3 (Microsoft.Practices.Unity), handing on to the served Unity 5 package
// (namespace Unity) and CommonServiceLocator 2 for the shell's service locator.
using System;
using System.Collections.Generic;
using CommonServiceLocator;

namespace Microsoft.Practices.Unity
{
    public interface IUnityContainer : global::Unity.IUnityContainer
    {
    }

    public class UnityContainer : global::Unity.UnityContainer, IUnityContainer
    {
    }

    public class ContainerControlledLifetimeManager : global::Unity.Lifetime.ContainerControlledLifetimeManager
    {
    }

    public static class UnityContainerExtensions
    {
        /// <summary>
        /// This stub accepts only a container-controlled lifetime and no injection members, unlike
        /// Unity, whose RegisterType takes any LifetimeManager plus injection members.
        /// </summary>
        public static IUnityContainer RegisterType<TFrom, TTo>(this IUnityContainer container, ContainerControlledLifetimeManager lifetimeManager) where TTo : TFrom
        {
            global::Unity.UnityContainerExtensions.RegisterType<TFrom, TTo>(container, lifetimeManager);
            return container;
        }
    }

    public class UnityServiceLocator : ServiceLocatorImplBase
    {
        private readonly IUnityContainer _container;

        public UnityServiceLocator(IUnityContainer container)
        {
            _container = container;
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            return _container.Resolve(serviceType, key);
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            return global::Unity.UnityContainerExtensions.ResolveAll(_container, serviceType);
        }
    }
}

namespace Microsoft.Practices.ServiceLocation
{
    public static class ServiceLocator
    {
        public static IServiceLocator Current
        {
            get { return CommonServiceLocator.ServiceLocator.Current; }
        }

        public static void SetLocatorProvider(ServiceLocatorProvider newProvider)
        {
            CommonServiceLocator.ServiceLocator.SetLocatorProvider(newProvider);
        }
    }
}
