/*
 * Code Contracts class paired with IContainer through ContractClassFor; each explicit member,
 * Dispose included, has an empty body or returns a default, null for Resolve(Type), which is all
 * the class needs to compile.
 */
using Jalvetro.Framework.DI.Interface.Register;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;

namespace Jalvetro.Framework.DI.Interface.Initialize
{
    /// <summary>
    /// Must name IContainer, matching the ContractClass attribute on that interface, for the
    /// contract tools to pair the two.
    /// </summary>
    [ContractClassFor(typeof(IContainer))]
    internal abstract class IContainerContract : IContainer
    {
        void IContainer.Initialize(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, IEnumerable<string> assemblyFilesToScan)
        {}

        void IContainer.AddAssemblyFilesToScan(IEnumerable<string> assemblyFilesToScan)
        { }

        T IContainer.Resolve<T>()
        {
            return default (T);
        }

        object IContainer.Resolve(Type interfaceType)
        {
            return null;
        }

        void IDisposable.Dispose()
        {}

        void IContainer.AddInstance(object instance)
        {}
    }
}
