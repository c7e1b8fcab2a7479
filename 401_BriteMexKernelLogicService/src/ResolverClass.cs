/*
 * Adapts a DI container to IDiResolver. Direct Resolve calls go straight to the container.
 * Composition lookups go through an ILazyResolve, which is resolved from the same container on
 * first use and then cached.
 */
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.Interface.Register;
using Jalvetro.Framework.DI.LazyResolve.Interface;
using BriteMex.Plugin;
using System;
using System.Collections.Generic;

namespace BriteMex.Kernel.Logic.Service
{
    internal class ResolverClass : IDiResolver
    {
        private IContainer _resolver;
        private ILazyResolve _lazyResolver;

        internal ResolverClass(IContainer resolver)
        {
            _resolver = resolver;
        }

        private ILazyResolve LazyResolver
        {
            get
            {
                // Fetched only on the first composition request; the plain Resolve calls never
                // touch it.
                if (_lazyResolver == null)
                {
                    _lazyResolver = _resolver.Resolve<ILazyResolve>();
                }
                return _lazyResolver;
            }
        }

        T IDiResolver.Resolve<T>()
        {
            return _resolver.Resolve<T>();
        }

        object IDiResolver.Resolve(Type interfaceType)
        {
            return _resolver.Resolve(interfaceType);
        }


        /// <summary>
        /// T is restricted to ICompositionDependency, while the Type overload has no such limit and
        /// returns untyped objects.
        /// </summary>
        public IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency
        {
            return LazyResolver.ResolveComposition<T>();
        }


        public IEnumerable<object> ResolveComposition(Type type)
        {
            return LazyResolver.ResolveComposition(type);
        }
    }
}
