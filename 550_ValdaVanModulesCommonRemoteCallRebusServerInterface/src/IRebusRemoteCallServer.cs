using Jalvetro.Framework.DI.Interface.Register;

namespace ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface
{
    ///<summary>The bus end of the remote-call server: takes calls from its call queue and replies.</summary>
    public interface IRebusRemoteCallServer : IGlobalSingletonDependency
    {
        string CallQueue { get; }

        void Initialize(string callQueue);
    }
}
