using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DI.Interface
{
    /// <summary>
    /// Code Contracts pairs this class with IObjectFactory&lt;T&gt;; it is never instantiated, and
    /// its bodies only satisfy the compiler.
    /// </summary>
    [ContractClassFor(typeof(IObjectFactory<>))]
    internal abstract class IObjectFactoryContract<T> : IObjectFactory<T> where T : IDependency
    {
        ///<summary>Creates an instance of a subtype of T or T itself.</summary>
        ///<devdoc>This method will be invoked once per resolve call on IScope.</devdoc>
        T IObjectFactory<T>.CreateInstance()
        {
            // The return value is ignored; only contract calls placed here would apply to
            // implementers.
            return default(T);
        }
    }
}
