/*
 * Code Contracts class paired with IResourceDictionaryRegistrationHandler through
 * ContractClassFor; its explicit Register implementation has an empty body and adds no conditions.
 */
using System;
using System.Diagnostics.Contracts;

namespace Jalvetro.Framework.DI.Interface.Initialize
{
    [ContractClassFor(typeof(IResourceDictionaryRegistrationHandler))]
    internal abstract class IResourceDictionaryRegistrationHandlerContract : IResourceDictionaryRegistrationHandler
    {
        void IResourceDictionaryRegistrationHandler.Register(Uri resourceDictionaryUri)
        {}
    }
}
