/*
 * Adapts an IContainer to IDiResolver. Single resolutions go straight to the container, while
 * compositions are fetched from the container's ILazyResolve on each call, so the container must
 * be able to resolve ILazyResolve or both composition methods fail.
 */
using System;
using System.Collections.Generic;
using BriteMex.Plugin;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;

namespace Jalvetro.Applications.OtoDocs
{
    /// <summary>
    /// What the lazy resolver resolves through: the container itself, as the kernel's service hands
    /// it (401 ResolverClass).
    /// </summary>
    public class ContainerResolver : IDiResolver
    {
        private readonly IContainer _container;

        public ContainerResolver(IContainer container)
        {
            _container = container;
        }

        public T Resolve<T>()
        {
            return _container.Resolve<T>();
        }

        public object Resolve(Type interfaceType)
        {
            return _container.Resolve(interfaceType);
        }

        public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency
        {
            // ILazyResolve is looked up anew on every call rather than kept in a field. Whatever
            // the container returns for it at that moment does the work.
            return _container.Resolve<ILazyResolve>().ResolveComposition<T>();
        }

        public IEnumerable<object> ResolveComposition(Type type)
        {
            return _container.Resolve<ILazyResolve>().ResolveComposition(type);
        }
    }
}
