using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DI.Interface
{
    ///<summary>Interface for custom initiation handling.</summary>
    ///<typeparam name="T">The type factory for.</typeparam>
    ///<devdoc>
    /// There are five types of objects that use this pattern.
    /// This wille leveridge the setup pattern of the native Microsoft framework.
    /// IMicroControllerFactory
    /// IViewModelFactory
    /// IXamlFactory
    /// ICognitivenessFactory
    /// IServiceFactory
    ///</devdoc>
    [ContractClass(typeof(IObjectFactoryContract<>))]
    public interface IObjectFactory<T> : ISingletonInScopeDependency where T : IDependency
    {
        ///<summary>Creates an instance of a subtype of T or T itself.</summary>
        ///<devdoc>This method will be invoked once per resolve call on IScope.</devdoc>
        T CreateInstance();
    }
}
