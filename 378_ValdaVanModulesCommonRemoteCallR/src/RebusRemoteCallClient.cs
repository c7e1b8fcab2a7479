/*
 * Owns one Rebus bus that listens on a response queue and sends messages to other queues, raising
 * ResponseReceived for each incoming InternalRemoteResponse. Initialize must run once before Send:
 * it records the queue, purges it, then starts the bus with an adapter whose only handler is this
 * object's Handle. Send routes explicitly to the given target queue, and Dispose disposes the bus
 * through the adapter.
 */
using Jalvetro.Framework.DI.Interface.Register;
using ValdaVan.Modules.Common.Logger.Interface;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using ValdaVan.Modules.Common.RemoteCall.RebusClient.Interface;
using Rebus.Config;
using Rebus.Handlers;
using System;
using System.Threading.Tasks;

namespace ValdaVan.Modules.Common.RemoteCall.RebusClient
{
    [RegisterType(typeof(IRebusRemoteCallClient))]
    public class RebusRemoteCallClient : IRebusRemoteCallClient, IGlobalSingletonDependency, IDisposable, IHandleMessages<InternalRemoteResponse>
    {
        private ClientContainerAdapter _adapter;
        private readonly ILogger _logger;

        private string _responseQueue;

        public RebusRemoteCallClient(
            ILogger logger)
        {
            _logger = logger;
            // Passing this makes the object its own message handler, so replies arriving on the
            // response queue reach Handle.
            _adapter = new ClientContainerAdapter(this);
        }

        public void Initialize(string responseQueue)
        {
            if (_responseQueue != null)
            {
                throw new InvalidOperationException("The client is already initialized!");
            }

            // A non-null _responseQueue is the initialized flag; null input throws before the
            // queue is purged or the bus started.
            _responseQueue = responseQueue ?? throw new ArgumentNullException("Call queue cannot be null");

            // Messages already waiting on the response queue are removed before the bus starts
            // consuming it.
            RemoteCallTransport.PurgeQueue(responseQueue);
            Configure.With(_adapter)
                .UseQueue(responseQueue)
                .Start();
        }

        public event EventHandler<InternalRemoteResponse> ResponseReceived;

        public Task Send(string targetQueue, object message)
        {
            if (_responseQueue == null)
            {
                throw new InvalidOperationException("The client is not initialized!");
            }

            if (_adapter == null)
            {
                throw new NullReferenceException("Failed to initialize handler activator");
            }

            // Advanced routing sends straight to the named queue; the returned task covers the
            // send only, not any reply.
            return _adapter.Bus.Advanced.Routing.Send(targetQueue, message);
        }

        public Task Handle(InternalRemoteResponse message)
        {
            _logger.WriteDebug($"RemoteResponse received: {message.RemoteCallStatus}");
            // Subscribers run synchronously inside Handle; with none subscribed the response is
            // only logged.
            ResponseReceived?.Invoke(this, message);
            return Task.CompletedTask;
        }

        public void Dispose()
        {
            _adapter?.Dispose();
        }
    }
}
