/*
 * Base for the client side of a duplex named-pipe connection to an IWcfServer service. The proxy
 * is created lazily by the Server property and retried by CreateServer. It is dropped whenever the
 * channel closes or faults, so the next access builds a new one. A background thread sends
 * HeartBeat every 60 s, and HeartBeatEvent callbacks from the service reset a surveillance timer;
 * if the timer lapses and Initialized cannot be confirmed, ServerConnectionLost is raised. Dispose
 * stops the thread and timer and closes the proxy.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using ValdaVan.Modules.Common.GuiSyncContext.Interface;
using BriteMex.Diagnostics;
using BriteMex.Plugin.Oae.Common.Types;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace BriteMex.Plugin.Oae.WcfUtility
{
    public abstract class ClientBase<I> : ICallBack where I : class, IWcfServer
    {
        /// <summary>
        /// Armed by the Initialized setter and reset by each HeartBeatEvent callback. It is guarded
        /// by lock(this) because Dispose can null it while a callback runs.
        /// </summary>
        private SurveilanceTimer serverSurveilance;
        private ISynchronizer _synchronizer;

        private Type owner;
        private const int maxTryCnt = 3;
        private const int delay = 1000;

        /// <summary>
        /// The current proxy. It is null until first use, and again after the channel closes,
        /// faults or is deleted.
        /// </summary>
        private I server;
        private Thread heartBeat;
        private bool keepBeating = true;

        protected abstract Binding Binding { get; }

        protected abstract EndpointAddress EndpointAddress { get; }

        /// <summary>
        /// Lets the derived client decide how to invoke the UnhandledExceptionOccured handlers; it
        /// receives a delegate that calls them, the sender and the combined exception.
        /// </summary>
        protected abstract void OnUnhandledExceptionOccurred(Action<object, EventArgs<Exception>> evenHandlerDelegate, object thisValue, EventArgs<Exception> eventArgs);

        protected ISynchronizer Synchronizer
        {
            get
            {
                if (_synchronizer == null)
                {
                    // Resolved once on first use, so DiContainerClass must have a resolver by then
                    // or this throws InvalidOperationException.
                    _synchronizer = DiContainerClass.Instance.Resolve<ISynchronizer>();
                }

                return _synchronizer;
            }
        }
         

        public ClientBase(Type owner)
        {
            this.owner = owner;           
            // The heartbeat thread starts before the proxy exists and skips its calls while the
            // proxy field is null.
            SetupHeartBeat();

            try
            {
                // Reading Server here creates the proxy. With ServerBase's 5000 ms expected
                // heartbeat, the timeout is 7000 ms, which leaves 2000 ms of slack.
                serverSurveilance = new SurveilanceTimer(Server.GetExpectedHeartBeat() + 2000);
                serverSurveilance.TimeOut += new EventHandler(serverSurveilance_TimeOut);
            }
            catch
            {
                // Stops the already running heartbeat thread and closes any proxy before the
                // exception leaves the constructor.
                Dispose();
                throw;
            }
        }

        #region  ************ Creation / deletion of server ************

        private I CreateServer()
        {
            // Only an exception counts as a failed attempt, and the third one is rethrown. A
            // TargetInvocationException wrapping a CommunicationException is replaced by a
            // CommunicationException that names the endpoint.
            int tryCount = 0;
            I createdServer = null;

            while (tryCount < maxTryCnt && createdServer == null)
            {
                try
                {
                    createdServer = LocalCreate();

                    if (createdServer == null)
                    {
                        // delay * tryCount is 0 ms before any exception, 1000 ms after one and
                        // 2000 ms after two.
                        Thread.Sleep(delay * tryCount);
                    }
                }
                catch (Exception e)
                {
                    OdsTrace.Instance.WriteWarning("Create server failed. Exception = " + e.Message);

                    tryCount += 1;

                    if (tryCount == maxTryCnt)
                    {
                        if (e is TargetInvocationException && e.InnerException != null && e.InnerException is CommunicationException)
                        {
                            throw new CommunicationException(string.Format("Unable to connect to server '{0}' \n Restart the ZalriVio to correct the problem. You will be able to save your data", EndpointAddress));
                        }

                        throw;
                    }
                }
            }
             
            if (createdServer == null)
            {
                createdServer = LocalCreate();
            }

            return createdServer;
        }

        /// <summary>
        /// Passes this object as the callback instance, so the service's ICallBack calls land on
        /// HandleUnhandledException and HeartBeatEvent here. It then hooks Closed, Closing and
        /// Faulted and calls EnableEvents, which is the first call over the new channel and throws
        /// if the service cannot be reached.
        /// </summary>
        private I LocalCreate()
        {
            // Attach callback object to instance context
            InstanceContext callbackInstance = new InstanceContext(this);

            // Create and open proxy
            I createdServer = CreateChannel(callbackInstance, Binding, EndpointAddress);
            ((ICommunicationObject)createdServer).Closed += new EventHandler(Channel_Closed);
            ((ICommunicationObject)createdServer).Closing += new EventHandler(Channel_Closing);
            ((ICommunicationObject)createdServer).Faulted += new EventHandler(Channel_Faulted);

            createdServer.EnableEvents();
            return createdServer;
        }


        private static I CreateChannel(InstanceContext callbackInstance, Binding binding, EndpointAddress endpointAddress)
        {
            // Create duplex channel

            DuplexChannelFactory<I> factory = new DuplexChannelFactory<I>(callbackInstance, binding, endpointAddress);

            // Raises the object-graph limit on every operation to 131072, the same value as
            // DefaultServiceBehavior.MaxItemsInObjectGraph, so both sides accept graphs of equal
            // size.
            foreach (OperationDescription operation in factory.Endpoint.Contract.Operations)
            {
                DataContractSerializerOperationBehavior dataContractBehavior = operation.Behaviors.Find<DataContractSerializerOperationBehavior>() as DataContractSerializerOperationBehavior;

                if (dataContractBehavior != null)
                {
                    dataContractBehavior.MaxItemsInObjectGraph = 131072;
                }
            }

            I channel = factory.CreateChannel();
            // Passes the new channel to ChannelFactory<I>'s static SetFactoryToAutoClose, which is
            // looked up by reflection among public and non-public members; no reference to the
            // factory is kept here.
            typeof(ChannelFactory<I>).GetMethod("SetFactoryToAutoClose", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).Invoke(null, new object[] { channel });

            return channel;
        }

        /// <summary>
        /// Closes a proxy and aborts it if Close throws, then detaches the three channel handlers.
        /// When disableEvents is true, the service is first asked to stop sending events; a failure
        /// of that call also leads to Abort. A null proxy is ignored.
        /// </summary>
        protected void DestroyServer(I server, bool disableEvents)
        {
            if (server == null)
            {
                return;
            }

            try
            {
                if (disableEvents)
                {
                    server.DisableEvents();
                }

                ((ICommunicationObject)server).Close();
            }
            catch (Exception e)
            {
                OdsTrace.Instance.WriteInfo(string.Format("DestroyServer - Close channel {0} failed with exception {1}", ServerName, e.Message));
                ((ICommunicationObject)server).Abort();
            }

            ((ICommunicationObject)server).Closed -= new EventHandler(Channel_Closed);
            ((ICommunicationObject)server).Closing -= new EventHandler(Channel_Closing);
            ((ICommunicationObject)server).Faulted -= new EventHandler(Channel_Faulted);
        }

        protected I Server
        {
            get
            {
                // Recreates the proxy on the next read after a close, a fault or DeleteServer has
                // nulled the field.
                if (server == null)
                {
                    server = CreateServer();
                }
                 

                return server;
            }
        }


        private string ServerName
        {
            get { return typeof(I).ToString(); }
        }       

        protected void DeleteServer()
        {
            OdsTrace.Instance.WriteInfo("DeleteServer");
            DestroyServer(server, false);
            server = null;
        }

        #endregion

        #region  ************ Delegates subscription / unsubscription

        /// <summary>
        /// Each channel handler discards the proxy held in the field, not the sender, and nulls it
        /// so the next Server read reconnects.
        /// </summary>
        private void Channel_Faulted(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteInfo(string.Format("{0} channel faulted", ServerName));
            DestroyServer(server, false);
            server = null;
        }

        private void Channel_Closing(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteInfo(string.Format("{0} businessLogic channel closing", ServerName));
            DestroyServer(server, false);
            server = null;
        }

        private void Channel_Closed(object sender, EventArgs e)
        {
            OdsTrace.Instance.WriteInfo(string.Format("{0} businessLogic channel closed", ServerName));
            DestroyServer(server, false);
            server = null;
        }

        #endregion

        #region  ************ Dispose related methods ************

        public virtual void Dispose()
        {
            // The lock pairs with HeartBeatEvent, so a callback never resets a timer that is being
            // disposed.
            lock (this)
            {
                if (serverSurveilance != null)
                {
                    serverSurveilance.Dispose();
                }

                serverSurveilance = null;
            }

            // The heartbeat thread notices this within 100 ms and ends its loop.
            keepBeating = false;
            DestroyServer(server, true);
            GC.SuppressFinalize(this);
        }

        #endregion

        public bool Initialized
        {
            get
            {
                return this.Synchronizer.ExecuteOutgoingFunc(() => this.Server.Initialized);
            }

            set
            {
                this.Synchronizer.ExecuteOutgoingAction((x) => { this.Server.Initialized = x; }, value, false);
                // Setting Initialized to either value arms the surveillance timer; reading it
                // never does.
                this.serverSurveilance.Start();
            }
        }   

        #region  ************ Heart beat ************

        private void SetupHeartBeat()
        {
            heartBeat = new Thread(HeartBeat);
            // The thread is a foreground thread by default, so it keeps the process alive until
            // Dispose clears keepBeating.
            heartBeat.Name = GetType().Name + "_HeartBeat";
            heartBeat.Start();
        }

        private void HeartBeat()
        {
            while (keepBeating)
            {
                // Copied once, so a channel handler that nulls the field between the check and the
                // call cannot cause a NullReferenceException.
                I tmpServer = server;

                try
                {
                    if (tmpServer != null)
                    {
                        tmpServer.HeartBeat();
                    }
                }
                catch { }

                // 600 waits of 100 ms give one heartbeat per 60 s while still reacting to
                // keepBeating within 100 ms.
                for (int tmp = 0; tmp < 600; tmp++)
                {
                    if (!keepBeating)
                    {
                        break;
                    }

                    Thread.Sleep(100);
                }
            }
        }

        #endregion

        #region  ************ Server Connection Lost related ************

        public event EventHandler ServerConnectionLost;

        /// <summary>
        /// Runs on the synchronization context that the timer captured. The service is asked
        /// whether it is initialized: true counts as still connected, while false or any exception
        /// raises ServerConnectionLost.
        /// </summary>
        private void serverSurveilance_TimeOut(object sender, EventArgs e)
        {
            try
            {
                if (this.Synchronizer.ExecuteOutgoingFunc(() => this.Server.Initialized))
                {
                    return;
                }
            }
            catch { }

            if (ServerConnectionLost != null)
            {
                ServerConnectionLost(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Callback from the service; each one restarts the surveillance countdown.
        /// </summary>
        public void HeartBeatEvent()
        {
            lock (this)
            {
                if (serverSurveilance != null)
                {
                    serverSurveilance.Reset();
                }
            }
        }

        #endregion

        #region  ************ Unhandled Exception Occurred event ************

        public event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured;

        public void HandleUnhandledException(List<ExceptionInfo> exceptionInfo)
        {
            EventHandler<EventArgs<Exception>> eventHandler = UnhandledExceptionOccured;

            if (eventHandler != null)
            {
                // Combine all the service exceptions to an inner exception
                ServiceException combinedServiceException = new ServiceException(exceptionInfo[0].Source, exceptionInfo[0].Message,
                                                                                 exceptionInfo[0].TargetSite, exceptionInfo[0].StackTrace);
                ServiceException innerServiceException = null;

                var tmpServiceException = combinedServiceException;

          

                // Entries A, B and C become A, whose inner exception is B, whose inner exception
                // is C; tmpServiceException tracks the innermost so far. The list needs at least
                // one entry, because index 0 is read whenever a handler is attached.
                for (int exceptionIndex = 1; exceptionIndex < exceptionInfo.Count; exceptionIndex++)
                {
                    innerServiceException = new ServiceException(exceptionInfo[exceptionIndex].Source, exceptionInfo[exceptionIndex].Message,
                                                                 exceptionInfo[exceptionIndex].TargetSite, exceptionInfo[exceptionIndex].StackTrace);

                    tmpServiceException.SetInnerException(innerServiceException);
                    tmpServiceException = innerServiceException;
               
                }

              
                    OnUnhandledExceptionOccurred( (x, y) => { eventHandler(x, y); }, this, new EventArgs<Exception>(combinedServiceException));
               
            }
        }
        #endregion

        ~ClientBase()
        {
            Dispose();
        }
    }
}
