using System;
using System.Collections.Generic;
using Jalvetro.Framework.DI.Interface.Initialize;

namespace Jalvetro.Framework.Libraries.UnityShell.UnityExtension
{
    /// <summary>The container with scopes: a child container holds its own scoped singletons.</summary>
    public interface IJalvetroUnityContainer
    {
        IContainer CreateChildContainer();
    }

    /// <summary>The lazy start: the registrations come from the implementation cache and are
    /// made when an interface of theirs is first resolved.</summary>
    public interface IInitializeContainer
    {
        void Initialize(IResourceDictionaryRegistrationHandler resourceDictionaryRegistrationHandler, Tuple<Dictionary<string, RegistrationGroup>, Dictionary<string, List<string>>> typesToRegister);
    }
}
