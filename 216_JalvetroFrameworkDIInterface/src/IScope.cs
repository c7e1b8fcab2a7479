using Jalvetro.Framework.DI.Interface.Register;
using System.Diagnostics.Contracts;

namespace Jalvetro.Framework.DI.Interface
{
    ///<summary>Interface for each scope.</summary>
    ///<devdoc>
    /// When this scope resolves a type it will try its own IObjectFactory first,
    /// but will defer to to its parents teardown implementation if it does not have a registered factory.
    ///</devdoc>
    [ContractClass(typeof(IScopeContract))]
    public interface IScope : ISingletonInScopeDependency
    {
        ///<summary>Creates an instance of a subtype of T or T itself.</summary>
        ///<devdoc>
        /// This method will be invoked once per resolve call on IScope.
        ///</devdoc>
        T CreateInstance<T>();

        ///<summary>Let's the IScope and the IObjectFactory do any custom teardown.</summary>
        void Teardown();
    }
}
