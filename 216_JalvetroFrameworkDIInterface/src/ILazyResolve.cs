using Jalvetro.Framework.DI.Interface.Register;
using System;

namespace Jalvetro.Framework.DI.Interface
{
    /// <summary>
    /// Inheriting IGlobalSingletonDependency marks this resolver as a global singleton, so
    /// resolution can be deferred to call time instead of construction time.
    /// </summary>
    public interface ILazyResolve : IGlobalSingletonDependency
    {
        ///<summary>Resolves a type parameter.</summary>
        ///<typeparam name="T">The type parameter for the instance.</typeparam>
        ///<returns>An instance of type parameter T.</returns>
        ///<remarks>This method is a wrapper for Resolve(typeof(T))</remarks>
        T Resolve<T>();

        ///<summary>Resolves an interface.</summary>
        ///<param name="interfaceType">The interface type that was requested, will usually be type of an interface</param>
        ///<returns>An instance of interfaceType.</returns>
        object Resolve(Type interfaceType);
    }
}
