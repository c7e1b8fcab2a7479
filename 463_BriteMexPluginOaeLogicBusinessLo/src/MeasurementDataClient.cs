/*
 * Forwards the business logic's measurement-data calls to a separate service over a local named
 * pipe, and raises the service's change notifications as a .NET event. Every outgoing call goes
 * through Synchronizer.ExecuteOutgoingFunc or ExecuteOutgoingAction with the proxy's Server
 * channel. Incoming callbacks and unhandled exceptions go back through
 * Synchronizer.ExecuteIncomingAction. The class adds no state of its own beyond the DataChanged
 * subscribers, so each result comes straight from the service at the time of the call.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    /// <summary>
    /// The business logic's proxy to the OAE measurement-data service ("Oae.MeasurementData" host,
    /// IMeasurementDataServer endpoint): the stored curves of the session, and their changes.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class MeasurementDataClient : WcfUtility.ClientBase<IMeasurementDataServer>, IMeasurementData, IMeasurementDataServerCallback, IServerSurveilance
    {
        /// <summary>
        /// The owner type is handed unchanged to WcfUtility.ClientBase; this class does nothing
        /// further with it.
        /// </summary>
        public MeasurementDataClient(Type owner)
            : base(owner)
        {
        }

        protected override Binding Binding
        {
            // The binding is built by name on every read of the property, so the name must match a
            // binding that DefaultClientBinding knows.
            get { return new DefaultClientBinding("NetNamedPipeBinding_IMeasurementDataServer"); }
        }

        protected override EndpointAddress EndpointAddress
        {
            // Addresses the service on the local machine only; the host name and the contract path
            // must equal what the service publishes, or the channel cannot connect.
            get { return new EndpointAddress("net.pipe://localhost/Oae.MeasurementData/BriteMex.Plugin.Oae.Data.MeasurementData.IMeasurementDataServer"); }
        }

        protected override void OnUnhandledExceptionOccurred(Action<object, EventArgs<Exception>> evenHandlerDelegate, object thisValue, EventArgs<Exception> eventArgs)
        {
            // Exceptions the base reports are raised through the incoming path, in the same way as
            // server callbacks.
            Synchronizer.ExecuteIncomingAction(evenHandlerDelegate, thisValue, eventArgs, false);
        }

        public int SessionId
        {
            // Read from the service on every access and never cached here, so two reads may differ
            // if the service changes its session.
            get { return Synchronizer.ExecuteOutgoingFunc(() => Server.SessionId); }
        }

        public OaeDataContainer GetCurve(CurveId curveId)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetCurve, curveId);
        }

        public OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetAllCurves, dataType, ear, identifier);
        }

        public List<DataEntitySummary> GetHistoricalOverview(OaeDataType dataType, Ear ear)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetHistoricalOverview, dataType, ear);
        }

        public void SetCurve(CurveId curveId, OaeDataContainer curve)
        {
            // Actions pass false as the last argument, like every other outgoing action in this
            // class.
            Synchronizer.ExecuteOutgoingAction(Server.SetCurve, curveId, curve, false);
        }

        public void SetCurveComment(CurveId curveId, string comment)
        {
            Synchronizer.ExecuteOutgoingAction(Server.SetCurveComment, curveId, comment, false);
        }

        public string GetCurveComment(CurveId curveId)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetCurveComment, curveId);
        }

        public void DeleteCurve(CurveId curveId)
        {
            Synchronizer.ExecuteOutgoingAction(Server.DeleteCurve, curveId, false);
        }

        public void DeleteAllCurves(OaeDataType dataType, Ear ear)
        {
            Synchronizer.ExecuteOutgoingAction(Server.DeleteAllCurves, dataType, ear, false);
        }

        public EarSwapResult SwapEarData(OaeDataType dataType)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.SwapEarData, dataType);
        }

        public bool OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.OpenForEdit, dataType, ear, newDataSet);
        }

        public bool NewDataSet(OaeDataType dataType, Ear ear)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.NewDataSet, dataType, ear);
        }

        /// <summary>
        /// Raised once per server DataChanged callback; the sender is this client, and the args
        /// carry the curve identity and the kind of change.
        /// </summary>
        public event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged;

        void IMeasurementDataServerCallback.DataChanged(OaeDataType dataType, Ear ear, int curveIx, ModifyAction modificationType)
        {
            // Copying the delegate to a local first means a subscriber leaving between the null
            // check and the call cannot cause a null reference.
            EventHandler<EventArgs<CurveId, ModifyAction>> eventHandler = DataChanged;
            if (eventHandler != null)
            {
                // The server reports data type, ear and index separately; they are packed into one
                // CurveId, so DataChanged(Oae, Left, 3, x) reaches handlers as CurveId(Oae, Left,
                // 3) with x.
                Synchronizer.ExecuteIncomingAction(
                    (MeasurementDataClient x, EventArgs<CurveId, ModifyAction> y) => { eventHandler(x, y); }, this,
                    new EventArgs<CurveId, ModifyAction>(new CurveId(dataType, ear, curveIx), modificationType), false);
            }
        }

        /// <summary>
        /// Explicit implementation: IServerSurveilance reads and sets the base flag without it
        /// appearing on the class's public surface.
        /// </summary>
        bool IServerSurveilance.Initialized
        {
            get { return base.Initialized; }
            set { base.Initialized = value; }
        }
    }
}
