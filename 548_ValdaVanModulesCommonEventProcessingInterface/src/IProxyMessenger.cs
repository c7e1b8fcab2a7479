using System;
using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.EventProcessing.Interface
{
    ///<summary>Messenger of a process whose models live in another process: it sends to, and
    ///registers with, the messenger there.</summary>
    public interface IProxyMessenger : IMessenger
    {
    }

    ///<summary>The side of the real messenger that a proxy messenger calls remotely.</summary>
    public interface IInternalRealMessenger : IGlobalSingletonDependency
    {
        ///<summary>Forwards every TMessage to methodName of interfaceType on remoteQueue.</summary>
        void RegisterFromProxy<TMessage>(string remoteQueue, Type interfaceType, string methodName, TMessage message);
    }

    ///<summary>The side of a proxy messenger that the real messenger calls remotely.</summary>
    public interface IInternalProxyMessenger : IGlobalSingletonDependency
    {
        void ReceiveFromRealImpl<TMessage>(TMessage message);
    }
}
