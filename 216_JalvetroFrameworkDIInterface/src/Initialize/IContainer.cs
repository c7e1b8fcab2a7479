using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Jalvetro.Framework.DI.Interface.Register;

namespace Jalvetro.Framework.DI.Interface.Initialize
{
    ///<summary>A light weight dependency injection framework inspired by castle windsor and similar to ninject.</summary>
    ///<devdoc>
    /// Sets up factory or registers prototype with lifetime manager.
    /// Changes a CollectionRegistration to single registration if there is one registration.
    /// Register, implements scopes as an IScope in an IObjectFactory
    /// Registers, collects from all types that implement IObjectFactory<T>.
    ///
    /// Initializing Container, loads ResourceDictionaries And Assemblies. With it's
    /// type registrations.
    ///
    /// Using Container, will resolve any type registrations.
    ///
    /// <see cref="IDependency"/>
    /// <see cref="IGlobalSingletonDependency"/>
    /// <see cref="ISingletonInScopeDependency"/>
    /// <see cref="IResourceDictionaryRegistrationHandler"/>
    ///</devdoc>
    [ContractClass(typeof(IContainerContract))]
    public interface IContainer : IDisposable
    {
        ///<summary>Will initialize container with at least one ResourceDictionaryRegistrationHandler,
        ///and one assemblyFilesToScan.</summary>
        ///<param name="resourceDictionaryRegistrationHandler">A handler that does the platform procedure of registering resource dictionaries.</param>
        ///<param name="assemblyFilesToScan">An IEnumerable of strings to .DLLs.</param>
        void Initialize(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, IEnumerable<string> assemblyFilesToScan);

        ///<summary>Will add additional assemblies to scan.</summary>
        ///<param name="assemblyFilesToScan">An IEnumerable of strings to .DLLs.</param>
        void AddAssemblyFilesToScan(IEnumerable<string> assemblyFilesToScan);

        ///<summary>Add an instance to the container.</summary>
        ///<param name="instance">The instance to be added.</param>
        void AddInstance(object instance);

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
