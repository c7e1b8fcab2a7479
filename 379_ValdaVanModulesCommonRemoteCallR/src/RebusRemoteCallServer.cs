/*
 * Hosts remote calls on a Rebus queue. Initialize binds the server to a queue name once, runs
 * RemoteCallTransport.PurgeQueue on it, then starts a bus whose only handler is this object,
 * through the single-handler adapter. Each incoming InternalRemoteCallArgument goes to
 * IRemoteCallServer.PerformCall. The response is sent back with Bus.Reply, which relies on the bus
 * the adapter received when Rebus started.
 */
using System;
using System.Threading.Tasks;
using Jalvetro.Framework.DI.Interface.Register;
using Rebus.Config;
using Rebus.Handlers;
using ValdaVan.Modules.Common.RemoteCall.RebusServer.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.Logger.Interface;

namespace ValdaVan.Modules.Common.RemoteCall.RebusServer
{
    [RegisterType(typeof(IRebusRemoteCallServer))]
    public class RebusRemoteCallServer : IRebusRemoteCallServer, IGlobalSingletonDependency, IDisposable, IHandleMessages<InternalRemoteCallArgument>
    {
        private readonly IRemoteCallServer _remoteCallServer;
        /// <summary>
        /// Built with this as its handler, so every message the bus receives ends in Handle below.
        /// </summary>
        private readonly IocFakeContainer _adapter;
        private readonly ILogger _logger;
        private string _callQueue;

        public RebusRemoteCallServer(IRemoteCallServer remoteCallServer, ILogger logger)
        {
            _remoteCallServer = remoteCallServer;
            _logger = logger;
            _adapter = new IocFakeContainer(this);
        }

        public string CallQueue
        {
            get
            {
                // A null queue name means Initialize has not succeeded yet; reading it earlier
                // throws.
                if (_callQueue == null)
                    throw new InvalidOperationException("Server is not initialized");
                return _callQueue;
            }
        }
        public void Dispose()
        {
            _adapter?.Dispose();
        }

        public async Task Handle(InternalRemoteCallArgument message)
        {
            _logger.WriteDebug($"RemoteCallArgument received: {message.TargetType} -> {message.MethodName}");
            // The call runs synchronously on the handler thread, and failures come back as a
            // status inside the response rather than as exceptions.
            var result = _remoteCallServer.PerformCall(message);
            _logger.WriteDebug($"Method {message.MethodName} called. Result was ={result.RemoteCallStatus}");
            // Reply goes to the sender of the message being handled. The response carries the call
            // identifier so the caller can match it to its request.
            await _adapter.Bus.Reply(result);
            _logger.WriteDebug($"Reply for Method  {message.MethodName} was sent. Result was {result.RemoteCallStatus}");
        }

        public void Initialize(string callQueue)
        {
            // This check comes before the null check, so a second call always throws
            // InvalidOperationException whatever argument is passed.
            if (_callQueue != null)
                throw new InvalidOperationException("The server is already initialized!");
            _callQueue = callQueue ?? throw new ArgumentNullException("Call queue cannot be null");
            RemoteCallTransport.PurgeQueue(callQueue);
            Configure.With(_adapter).
                   UseQueue(callQueue).Start();
        }
    }
}
