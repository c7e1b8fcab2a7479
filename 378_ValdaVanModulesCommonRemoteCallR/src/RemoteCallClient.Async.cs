using ValdaVan.Modules.Common.RemoteCall.Interface;

namespace ValdaVan.Modules.Common.RemoteCall.RebusClient
{
    public partial class RemoteCallClient
    {
        /// <summary>
        /// Sends the call without waiting; the response, raised by ResponseReceived of the Rebus
        /// client, carries the returned call identifier.
        /// </summary>
        public int CallASync(string targetQueue, RemoteCallArgument remoteCallArgument)
        {
            int identifier;
            lock (_syncLock)
            {
                identifier = ++_identifier;
            }

            _rebusRemoteCallClient.Send(targetQueue, new InternalRemoteCallArgument(identifier, remoteCallArgument));
            return identifier;
        }
    }
}
