/*
 * A duplex WCF client over named pipes that links the UI to the kernel's measurement-data service.
 * Outgoing requests go through Synchronizer to the Server proxy supplied by the ClientBase base
 * class: starting a session, reporting a changed action, closing measurements for editing and
 * fetching curves. Incoming server callbacks also pass through Synchronizer and are raised as this
 * class's public events. Each callback then hands the same argument object back to the server as
 * its reply. The Binding and EndpointAddress overrides give the base class what it needs to build
 * the channel.
 */
using System;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.WcfUtility;
using BriteMex.Diagnostics;
using System.Collections.Generic;

namespace BriteMex.Plugin.Oae.UI.KernelAdapter
{
    /// <summary>
    /// WCF will not post callbacks to a captured synchronization context and may run several
    /// callbacks at once, so moving work to the right thread is left to Synchronizer; exception
    /// details are sent back in faults.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class MeasurementDataClient : WcfUtility.ClientBase<IKernelDataServer>, IKernelData, IKernelDataServerCallback, IServerSurveilance
    {
        public MeasurementDataClient(Type owner)
            : base(owner)
        {
        }

        #region IKernelServerCalback

        /// <summary>
        /// Each event matches one server callback below and is raised with this client as sender
        /// and the server's argument object as event data.
        /// </summary>
        public event EventHandler<ReturnValueEventArgs<DataTypeId, OaeDataContainer>> GetMostRecentAction;
        public event EventHandler<ReturnValueEventArgs<MeasurementId, OaeDataContainer>> GetSpecificAction;
        public event EventHandler<ReturnValueEventArgs<OaeDataContainer, EditStatus, bool>> ChangeEditStatus;
        public event EventHandler<ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool>> UpdateAction;
        public event EventHandler<ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>>> GetHistoricalActions;

        /// <summary>
        /// The lambda takes the client and the argument, raises the event and passes both on; the
        /// same argument instance is then returned as the reply to the server.
        /// </summary>
        ReturnValueEventArgs<DataTypeId, OaeDataContainer> IKernelDataServerCallback.GetMostRecentAction(ReturnValueEventArgs<DataTypeId, OaeDataContainer> argument)
        {
            Synchronizer.ExecuteIncomingAction((MeasurementDataClient x, ReturnValueEventArgs<DataTypeId, OaeDataContainer> y) => GetMostRecentAction(x, y), this, argument, false);
            return argument;
        }

        /// <summary>
        /// Same dispatch pattern as GetMostRecentAction, keyed by a specific measurement id.
        /// </summary>
        ReturnValueEventArgs<MeasurementId, OaeDataContainer> IKernelDataServerCallback.GetSpecificAction(ReturnValueEventArgs<MeasurementId, OaeDataContainer> argument)
        {
            Synchronizer.ExecuteIncomingAction((MeasurementDataClient x, ReturnValueEventArgs<MeasurementId, OaeDataContainer> y) => GetSpecificAction(x, y), this, argument, false);
            return argument;
        }

        /// <summary>
        /// Same dispatch pattern; the argument carries a data container, an edit status and a
        /// boolean.
        /// </summary>
        ReturnValueEventArgs<OaeDataContainer, EditStatus, bool> IKernelDataServerCallback.ChangeEditStatus(ReturnValueEventArgs<OaeDataContainer, EditStatus, bool> argument)
        {
            Synchronizer.ExecuteIncomingAction((MeasurementDataClient x, ReturnValueEventArgs<OaeDataContainer, EditStatus, bool> y) => ChangeEditStatus(x, y), this, argument, false);
            return argument;
        }

        /// <summary>
        /// Same dispatch pattern; the argument carries a list of containers, so one callback can
        /// cover several items.
        /// </summary>
        ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool> IKernelDataServerCallback.UpdateAction(ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool> argument)
        {
            Synchronizer.ExecuteIncomingAction((MeasurementDataClient x, ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool> y) => UpdateAction(x, y), this, argument, false);
            return argument;
        }

        /// <summary>
        /// Same dispatch pattern; the reply argument holds a list of summaries for the given data
        /// type.
        /// </summary>
        ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>> IKernelDataServerCallback.GetHistoricalActions(ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>> argument)
        {
            Synchronizer.ExecuteIncomingAction((MeasurementDataClient x, ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>> y) => GetHistoricalActions(x, y), this, argument, false);
            return argument;
        }

        #endregion // IKernelServerCallback

        #region IKernelDataServer

        void IKernelData.NewSession()
        {
            try
            {
                // Server.NewSession is bound as a method group when this line runs, so it targets
                // whichever proxy Server returns at that moment.
                Synchronizer.ExecuteOutgoingAction(Server.NewSession, false);
            }
            catch (System.Reflection.TargetInvocationException exc)
            {
                // A ProtocolException surfacing through reflection means the current channel is
                // unusable; dropping it lets the next Server access build a fresh one. Only one
                // retry is made, and a second failure propagates. Any other exception is
                // rethrown to the caller.
                if (exc.InnerException is ProtocolException)
                {
                    OdsTrace.Instance.WriteError(string.Format("New Session Caught Exception {0}. Trying one more time ...", exc.Message));
                    DeleteServer();
                    // Server is read again after DeleteServer, so this retry binds to a newly
                    // built proxy and not the failed one.
                    Synchronizer.ExecuteOutgoingAction(Server.NewSession, false);
                }
                else
                {
                    throw;
                }
            }
        }
        
        void IKernelData.ActionChanged(OaeDataContainer dataContainer)
        {
            // A one-way notification; nothing comes back from the server to the caller.
            Synchronizer.ExecuteOutgoingAction(Server.ActionChanged, dataContainer, false);
        }

        /// <summary>
        /// Notifies the kernel that some measurement(s) were closed for editing.
        /// </summary>
        void IKernelData.MeasurementsClosedForEditing(DataTypeId[] dataTypeIds)
        {
            Synchronizer.ExecuteOutgoingAction(Server.MeasurementsClosedForEditing, dataTypeIds, false);
        }

        // Get
        public OaeDataContainer GetAllCurves(OaeDataType oaeDataType, Ear ear)
        {
            // The only outgoing call here that returns data, so it uses ExecuteOutgoingFunc and
            // passes the server's container straight back to the caller.
            return Synchronizer.ExecuteOutgoingFunc(Server.GetAllCurves, oaeDataType, ear);
        }

        #endregion // IKernelDataServer

        /// <summary>
        /// Client needs to implement this abstract method.
        /// </summary>
        protected override System.ServiceModel.Channels.Binding Binding
        {
            // A new binding object is created on every read; the string names the binding
            // configuration to use.
            get { return new DefaultClientBinding("NetNamedPipeBinding_IKernelDataServer"); }
        }

        /// <summary>
        /// Client needs to implement this abstract method.
        /// </summary>
        protected override EndpointAddress EndpointAddress
        {
            // A net.pipe address on localhost, so the kernel service must run on the same machine.
            get { return new EndpointAddress("net.pipe://localhost/Oae.MeasurementData/BriteMex.Plugin.Oae.Data.MeasurementData.IKernelDataServer"); }
        }

        /// <summary>
        /// The base class's unhandled-exception notifications use the same incoming dispatch as
        /// server callbacks, so handlers receive them through the same path.
        /// </summary>
        protected override void OnUnhandledExceptionOccurred(Action<object, EventArgs<Exception>> evenHandlerDelegate, object thisValue, EventArgs<Exception> eventArgs)
        {
            Synchronizer.ExecuteIncomingAction(evenHandlerDelegate, thisValue, eventArgs, false);
        }

        /// <summary>
        /// Only delegates to the base class; it adds no cleanup of its own.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Reads and writes the base class's Initialized flag directly, so the surveillance
        /// interface and the base class always share one value.
        /// </summary>
        bool IServerSurveilance.Initialized
        {
            get
            {
                return base.Initialized;
            }
            set
            {
                base.Initialized = value;
            }
        }

    }
}
