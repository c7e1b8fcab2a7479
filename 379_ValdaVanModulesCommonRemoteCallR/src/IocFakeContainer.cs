/*
 * Acts as the Rebus container adapter for a single fixed handler instead of resolving handlers
 * from a DI container. Rebus asks it for handlers per incoming message, and it hands back the one
 * handler it was built with. It also keeps the bus Rebus passes in through SetBus, so the owner
 * can reply through Bus and shut the bus down with Dispose.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValdaVan.Modules.Common.RemoteCall.Interface;
using Rebus.Activation;
using Rebus.Handlers;
using Rebus.Messages;
using Rebus.Bus;
using Rebus.Config;
using Rebus.Pipeline;
using Rebus.Transport;

namespace ValdaVan.Modules.Common.RemoteCall.RebusServer
{
    internal class IocFakeContainer : IContainerAdapter
    {
        private readonly IHandleMessages<InternalRemoteCallArgument> _messageHandler;

        internal IocFakeContainer(IHandleMessages<InternalRemoteCallArgument> messageHandler)
        {
            _messageHandler = messageHandler;
        }
        public async Task<IEnumerable<IHandleMessages<TMessage>>> GetHandlers<TMessage>(TMessage message, ITransactionContext transactionContext)
        {
            var handlers = new List<IHandleMessages<TMessage>>();

            // The cast succeeds only when the handler handles TMessage. Any other message type
            // throws rather than returning an empty list.
            var handler = _messageHandler as IHandleMessages<TMessage>;

            if (handler != null)
                handlers.Add(handler);
            else
                throw new ArgumentException("Argument must be of type RemoteCallArgument");

            await Task.Run(() => { });

            return handlers;
        }
        /// <summary>
        /// Gets the <see cref="IBus"/> instance if it has been initialized
        /// </summary>
        public IBus Bus { private set; get; }

        /// <summary>
        /// Necessary because the activator needs a reference to the <see cref="IBus"/>.
        /// </summary>
        public void SetBus(IBus bus)
        {
            // SetBus accepts exactly one non-null bus. A second call throws, so Bus never changes
            // once it has been assigned.
            if (bus == null)
                throw new ArgumentNullException("bus", "You need to provide a bus instance in order to call this method!");

            if (Bus != null)
                throw new InvalidOperationException(string.Format("Cannot set bus to {0} because it has already been set to {1}", bus, Bus));

            Bus = bus;
        }

        public void Dispose()
        {
            // Does nothing when no bus was ever set, for example when Dispose runs before the
            // server starts.
            Bus?.Dispose();
        }
    }
}
