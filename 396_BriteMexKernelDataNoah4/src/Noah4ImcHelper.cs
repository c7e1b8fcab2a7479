/*
 * Exposes a NoahImcConnector to NOAH's IMC interfaces as a remotable object. Command and CommandEx
 * pack their inputs into an Arguments object and run the connector call through
 * SynchronizationContext.Send on the context captured when the helper was created, then copy the
 * result and data back. Stop runs the same way. Data-ready events from the connector are pushed to
 * the IMC client until a remoting error drops that client. Noah4ImcHelperEx adds CommandEx, which
 * passes data in both directions.
 */
using System;
using Himsa.Noah;
using Himsa.Noah.IMC;

using BriteMex.Diagnostics;
using BriteMex.Kernel.Data.NoahBase;
using BriteMex.Plugin;
using System.Threading;

namespace BriteMex.Kernel.Data.Noah4
{
    /// <summary>
    /// NOAH specific object
    /// A NOAH specific object that encapsulates all communication with NOAH
    /// </summary>
    [Serializable]
    internal class Noah4ImcHelper : MarshalByRefObject,
        IIMCServer
    {
        protected internal NoahImcConnector imcConnector;
        private IIMCClient client;
        /// <summary>
        /// Captured from the thread that constructs the helper. The helper must therefore be
        /// created on a thread that has a SynchronizationContext for Command, CommandEx and Stop to
        /// run.
        /// </summary>
        protected internal SynchronizationContext synchronizationContext = SynchronizationContext.Current;

        /// <summary>
        /// Returning null gives the remoting object an unlimited lease, so its lifetime is not
        /// ended by lease expiry while the proxy is in use.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        [CLSCompliant(false)]
        public Noah4ImcHelper( NoahImcConnector imcConnector, IIMCClient client )
        {
            this.imcConnector = imcConnector;
            // The event is subscribed before the client is stored, so an event raised in between
            // sees a null client and is skipped.
            this.imcConnector.DataReadyEvent += new EventHandler<BriteMex.Plugin.EventArgs<Object>>( imcConnector_DataReadyEvent );
            this.client = client;
        }

        /// <summary>
        /// After the first RemotingException the client is set to null and no later data is
        /// forwarded. Any other exception propagates to whoever raised the event.
        /// </summary>
        private void imcConnector_DataReadyEvent( object sender, BriteMex.Plugin.EventArgs<object> e )
        {
            try
            {
                if ( client != null )
                {
                    this.client.DataReady( e.Value );
                }
            }
            catch ( System.Runtime.Remoting.RemotingException)
            {
                client = null;
            }
        }

        /// <summary>
        /// Send blocks until ExecuteCommand has run on the captured context, so data and the result
        /// can be read from Arguments right afterwards. Without a connector, data is null and 0 is
        /// returned.
        /// </summary>
        public int Command( int commandID, int info, out object data )
        {
            if ( imcConnector != null )
            {
                Arguments arguments = new Arguments( commandID, info );
                this.synchronizationContext.Send( new SendOrPostCallback( ExecuteCommand ), arguments );
                data = arguments.Data;
                return arguments.Result;
            }

            data = null;
            return 0;
        }

        private void ExecuteCommand(object commandObject)
        {
            Arguments arguments = (Arguments)commandObject;
            object data;
            arguments.Result = imcConnector.Command( arguments.CommandId, arguments.Info, out data );
            arguments.Data = data;
        }

        public void Stop()
        {
            // Runs the connector's Stop synchronously on the captured context.
            this.synchronizationContext.Send( new SendOrPostCallback( ExecuteStop ), null );
        }

        private void ExecuteStop( object dummy )
        {
            imcConnector.Stop();
        }

        /// <summary>
        /// Carries the inputs and outputs of a marshalled call, because a SendOrPostCallback
        /// receives only a single state object.
        /// </summary>
        internal class Arguments
        {
            internal Arguments( int commandId, int info )
            {
                CommandId = commandId;
                Info = info;
            }

            internal Arguments( int commandId, int info, object data)
                : this( commandId, info )
            {
                Data = data;
            }

            internal int CommandId { get; set; }
            internal int Info { get; set; }
            internal object Data { get; set; }
            internal int Result { get; set; }
        }
    }

    [Serializable]
    internal class Noah4ImcHelperEx : Noah4ImcHelper,
        IIMCServerEx
    {
        [CLSCompliant(false)]
        public Noah4ImcHelperEx( NoahImcConnector imcConnector, IIMCClient client )
            : base( imcConnector, client )
        {
        }


        /// <summary>
        /// Works like Command, but the caller's data goes in and may come back replaced by the
        /// connector. Without a connector, data is set to null and result to 0.
        /// </summary>
        public void CommandEx( int commandID, int info, ref object data, ref int result )
        {
            if ( this.imcConnector != null )
            {
                Arguments arguments = new Arguments( commandID, info, data );
                this.synchronizationContext.Send(new SendOrPostCallback(ExecuteCommandEx), arguments);
                data = arguments.Data;
                result = arguments.Result;
            }
            else
            {
                data = null;
                result = 0;
            }
        }

        private void ExecuteCommandEx(object commandObject)
        {
            Arguments arguments = (Arguments)commandObject;
            object data = arguments.Data;
            int result = 0;
            imcConnector.CommandEx(arguments.CommandId, arguments.Info, ref data, ref result);
            arguments.Data = data;
            arguments.Result = result;
        }
    }
}
