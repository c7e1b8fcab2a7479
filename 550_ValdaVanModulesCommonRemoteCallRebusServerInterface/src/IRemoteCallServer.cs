using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.RemoteCall.Interface;

namespace ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface
{
    ///<summary>Performs a received call on the instance that the container resolves for its target type.</summary>
    public interface IRemoteCallServer : IDependency
    {
        InternalRemoteResponse PerformCall(InternalRemoteCallArgument remoteCallArgument);
    }
}
