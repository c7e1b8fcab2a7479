using System;
using System.Diagnostics.Contracts;

namespace Jalvetro.Framework.DI.Interface.Initialize
{
    ///<summary>Platform specific handler that registers the resource dictionaries.</summary>
    [ContractClass(typeof(IResourceDictionaryRegistrationHandlerContract))]
    public interface IResourceDictionaryRegistrationHandler
    {
        ///<summary>Register a resource with the platform.</summary>
        ///<param name="resourceDictionaryUri">The relative uri to the resource.</param>
        void Register(Uri resourceDictionaryUri);
    }
}
