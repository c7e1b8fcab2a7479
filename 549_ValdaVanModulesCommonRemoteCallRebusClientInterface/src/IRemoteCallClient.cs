using System;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.RemoteCall.Interface;

namespace ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface
{
    ///<summary>Calls a method of a registered type in another process, through that process's
    ///call queue.</summary>
    public interface IRemoteCallClient : IGlobalSingletonDependency
    {
        ///<summary>Calls and waits for the response (or a Timeout response).</summary>
        RemoteResponse CallSync(string targetQueue, Type targetType, string methodName, params object[] args);

        RemoteResponse CallSync(string targetQueue, RemoteCallArgument remoteCallArgument);

        void CallASync(string targetQueue, Type targetType, string methodName, Action<RemoteResponse> responseCallBack, params object[] args);

        void CallASync(string targetQueue, RemoteCallArgument remoteCallArgument, Action<RemoteResponse> responseCallBack);

        ///<summary>Calls without waiting; returns the call identifier that the response will carry.</summary>
        int CallASync(string targetQueue, Type targetType, string methodName, params object[] args);

        int CallASync(string targetQueue, RemoteCallArgument remoteCallArgument);
    }
}
