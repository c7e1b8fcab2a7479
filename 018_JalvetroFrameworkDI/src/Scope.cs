/*
 * Wraps a container: instance creation resolves through it, and Teardown ends the scope by
 * disposing that container.
 */
using System;
using Jalvetro.Framework.DI.Interface;
using Jalvetro.Framework.DI.Interface.Initialize;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DI
{
    [RegisterType(typeof(IScope))]
    public class Scope : IScope, ISingletonInScopeDependency
    {
        private readonly IContainer _container;

        public Scope(IContainer container)
        {
            _container = container;
        }

        public T CreateInstance<T>()
        {
            return _container.Resolve<T>();
        }

        /// <summary>
        /// Casts the container to IDisposable, so a container that does not implement it throws
        /// InvalidCastException here.
        /// </summary>
        public void Teardown()
        {
            ((IDisposable)_container).Dispose();
        }
    }
}
