/*
 * Declares the contract for resolving dependencies on demand by interface type, either generically
 * or by Type, optionally, as all members of a composition, or with per-call implementation
 * overrides.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using System.Collections.Generic;

namespace Jalvetro.Framework.DI.LazyResolve.Interface
{
    public interface ILazyResolve : IGlobalSingletonDependency
    {
        T Resolve<T>();
        object Resolve(Type interfaceType);

        T TryResolve<T>();
        object TryResolve(Type interfaceType);

        IEnumerable<T> ResolveComposition<T>() where T : ICompositionDependency;

        IEnumerable<object> ResolveComposition(Type interfaceType);

        /// <summary>
        /// Each override pairs an interface with an existing instance for this call.
        /// </summary>
        T Resolve<T>(params ImplementationOverride[] implementationOverrides);
        object Resolve(Type interfaceType, params ImplementationOverride[] implementationOverrides);
    }
}
