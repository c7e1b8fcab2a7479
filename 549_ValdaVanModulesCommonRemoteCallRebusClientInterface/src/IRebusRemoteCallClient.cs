using System;
using System.Threading.Tasks;
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.RemoteCall.Interface;

namespace ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface
{
    ///<summary>The bus end of the remote-call client: sends calls and receives the responses on
    ///its own response queue.</summary>
    public interface IRebusRemoteCallClient : IGlobalSingletonDependency
    {
        void Initialize(string responseQueue);

        event EventHandler<InternalRemoteResponse> ResponseReceived;

        Task Send(string targetQueue, object message);
    }
}
