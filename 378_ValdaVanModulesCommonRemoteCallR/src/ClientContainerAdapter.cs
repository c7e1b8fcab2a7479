/*
 * Supplies Rebus with message handlers from one wrapped handler object. Every incoming message
 * type resolves to that object, and a type it does not implement is rejected with an exception.
 * Rebus hands over the started bus once through SetBus, and disposing the adapter disposes that
 * bus.
 */
using ValdaVan.Modules.Common.RemoteCall.Interface;
using Rebus.Activation;
using Rebus.Bus;
using Rebus.Handlers;
using Rebus.Transport;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ValdaVan.Modules.Common.RemoteCall.RebusClient
{
    internal sealed class ClientContainerAdapter : IContainerAdapter
    {
        /// <summary>
        /// The single handler returned for every message; it is set once in the constructor.
        /// </summary>
        private readonly IHandleMessages<InternalRemoteResponse> _messageHandler;

        public IBus Bus { get; private set; }

        public ClientContainerAdapter(IHandleMessages<InternalRemoteResponse> messageHandler)
        {
            _messageHandler = messageHandler;
        }

        public async Task<IEnumerable<IHandleMessages<TMessage>>> GetHandlers<TMessage>(TMessage message, ITransactionContext transactionContext)
        {
            var handlers = new List<IHandleMessages<TMessage>>();

            // A message type the wrapped handler does not implement throws instead of yielding an
            // empty handler list.
            if (_messageHandler is IHandleMessages<TMessage> handleMessages)
            {
                handlers.Add(handleMessages);
            }
            else
            {
                throw new ArgumentException("Argument must be of type RemoteCallArgument");
            }

            await Task.Run(() => { });

            return handlers;
        }

        public void SetBus(IBus bus)
        {
            if (bus == null)
            {
                throw new ArgumentNullException(nameof(bus), "You need to provide a bus instance in order to call this method!");
            }

            // The bus can be set only once; a second call throws and keeps the first bus.
            if (Bus != null)
            {
                throw new InvalidOperationException(
                    $"Cannot set bus to {bus} because it has already been set to {Bus}");
            }

            Bus = bus;
        }

        public void Dispose()
        {
            Bus?.Dispose();
        }
    }
}
