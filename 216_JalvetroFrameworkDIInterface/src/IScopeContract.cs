using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DI.Interface
{
    /// <summary>
    /// Contract class for IScope; Code Contracts reads its method bodies as preconditions and
    /// postconditions, not as behaviour.
    /// </summary>
    [ContractClassFor(typeof(IScope))]
    internal abstract class IScopeContract : IScope
    {
        ///<summary>Creates an instance of a subtype of T or T itself.</summary>
        ///<devdoc>
        /// This method will be invoked once per resolve call on IScope.
        ///</devdoc>
        T IScope.CreateInstance<T>()
        {
            // Placeholder return; the contract rewriter never runs this as real behaviour.
            return default(T);
        }

        void IScope.Teardown()
        { }
    }
}
