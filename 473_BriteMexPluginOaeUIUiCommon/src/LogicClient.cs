#region Using Directives

using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;

using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Logic.BusinessLogic;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.WcfUtility;

#endregion

namespace BriteMex.Plugin.Oae.UI.UiCommon
{
    /// <summary>.
    /// Implementation of the client proxy to the business logic and data layers of the OAE application.
    /// The business logic and data layers are entered via a service located in a logic component (depending on installation
    /// an executable or DLL).
    /// This implementation defines a binding and an endpoint according to the hard-coded address of the logic service
    /// as defined in App.config (of the logic component).
    /// </summary>
    /// <remarks>
    /// A Hosted Service QuickStart, the one at the server side, is parameterized in the configuration file to
    /// host IBusinessLogicServer endpoint using NetNamedPipeBinding, followed by an endpoint URI and endpoint contract,
    /// for example "net.pipe://localhost/Oae.Logic/BriteMex.Plugin.Oae.Logic.BusinessLogic.IBusinessLogicServer".
    /// To support duplex communication we need a Callback behavior to handle incoming calls asynchronously using the
    /// same thread as was used to invoke the client function that caused the play back event raised in the server.
    /// Furthermore, we need to handle outgoing calls asynchronously to prevent deadlocks.
    /// According to the WCF formalism the DataChanged method is a member of the IBusinessLogicCallBack interface.
    /// </remarks>
    [CallbackBehavior(UseSynchronizationContext = false, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class LogicClient : WcfUtility.ClientBase<IBusinessLogicServer>, IBusinessLogic, IBusinessLogicCallBack, IServerSurveilance
    {
        //--------------------------------------------------------------------------------------
        public LogicClient(Type owner)
            : base(owner)
        {
        }

        //--------------------------------------------------------------------------------------
        /// <summary>
        /// Binding parameters for the BusinessLogic server.
        /// </summary>
        protected override Binding Binding
        {
            get
            {
                // A new binding is built on each read; the name given must match the binding
                // configuration expected for the logic service endpoint.
                return new DefaultClientBinding("NetNamedPipeBinding_IBusinessLogicServer");
            }
        }

        //--------------------------------------------------------------------------------------
        /// <summary>
        /// Endpoint-address locator of the service of the business logic Server component.
        /// </summary>
        protected override EndpointAddress EndpointAddress
        {
            get
            {
                // The address is fixed and must equal the address the logic service hosts over
                // named pipes; a mismatch leaves every call below unable to connect.
                return new EndpointAddress("net.pipe://localhost/Oae.Logic/BriteMex.Plugin.Oae.Logic.BusinessLogic.IBusinessLogicServer");
            }
        }

        /// <summary>
        /// Given in-data and a call back function this method determines the most appropriate thread context
        /// for the given call back function, and after having invoked the call back function in this context
        /// the method exits with the processed in-data.
        /// </summary>
        /// <param name="evenHandlerDelegate">Call back function.</param>
        /// <param name="thisValue">Implicit parameter of the call back function (this in C#).</param>
        /// <param name="eventArgs">Explicit parameter of the call back function or processed in-data.</param>
        /// <remarks>
        /// The method calls Synchronizer.ExecuteIncomingAction.
        /// </remarks>
        protected override void OnUnhandledExceptionOccurred(
            Action<object, EventArgs<Exception>> evenHandlerDelegate,
            object thisValue, EventArgs<Exception> eventArgs)
        {
            // The final false is passed through to Synchronizer.ExecuteIncomingAction; only the
            // MeasurementEnded relay passes true, so the two paths must stay distinct when this
            // flag is edited.
            Synchronizer.ExecuteIncomingAction(evenHandlerDelegate, thisValue, eventArgs, false);
        }

        //--------------------------------------------------------------------------------------
        /// <summary>
        /// Gets the unique id of the session in the business logic server accessed by this client.
        /// </summary>
        /// <remarks>Used by another business logic client to determine if a server has died and a new has been started.</remarks>
        public int SessionId
        {
            get
            {
                // Every outgoing call goes through Synchronizer.ExecuteOutgoingFunc or
                // ExecuteOutgoingAction instead of calling Server directly, so calls from the UI
                // follow one path to the duplex channel.
                return Synchronizer.ExecuteOutgoingFunc
                    (() => Server.SessionId);
            }
        }

        //--------------------------------------------------------------------------------------
        /// <summary>
        /// Gets the measurement data contained in the requested curve.
        /// </summary>
        /// <param name="curveId">Identifier of the requested measurement data.</param>
        /// <returns>Measurement data</returns>
        public OaeDataContainer GetCurve(CurveId curveId)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetCurve, curveId);
        }

        /// <summary>
        /// Explicit implementation makes this reachable only through an IBusinessLogic reference,
        /// not through a LogicClient variable.
        /// </summary>
        List<DataEntitySummary> IBusinessLogic.GetHistoricalOverview(OaeDataType dataType, Ear ear)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetHistoricalOverview, dataType, ear);
        }

        public OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetAllCurves, dataType, ear, identifier);
        }

        //--------------------------------------------------------------------------------------
        /// <summary>
        /// Sets new measurement data in into requested curve area..
        /// </summary>
        /// <param name="curveId">Identifier of the measurement data to be set.</param>
        /// <param name="curve">Curve containing new measurement data.</param>
        /// <remarks>
        /// The method may cause a DataChanged event to be issued depending on whether any properties in curveId are -1 and
        /// on general conditions.
        /// If an existing entry is erased (tDp &lt;= 0) a CurveDeleted event is issued.
        /// A change in the Comment property of curveId causes a CommentChanged event to be issued and no DataChanged event.
        /// A DataChangedEvent is always issued when new data are inserted.
        /// </remarks>
        public void SetCurve(CurveId curveId, OaeDataContainer curve)
        {
            // Which of DataChanged, CurveDeleted or CommentChanged follows is decided by the
            // server; the callback arrives through the handlers below, possibly on another thread.
            Synchronizer.ExecuteOutgoingAction(Server.SetCurve, curveId, curve, false);
        }

        //--------------------------------------------------------------------------------------
        /// <summary>
        /// Deletes the requested curve
        /// </summary>
        /// <param name="curveId">Identifier of the requested curve.</param>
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

        //----------------------------------------------------------------------------
        /// <summary>
        /// Saves the Comment of the requested curve to the database.
        /// </summary>
        /// <param name="curveId">Identifier of the requested curve.</param>
        public void SaveCurrentCurve(CurveId curveId)
        {
            Synchronizer.ExecuteOutgoingAction(Server.SaveCurrentCurve, curveId, false);
        }

        //----------------------------------------------------------------------------
        /// <summary>
        /// Sets the Comment information of the requested curve in the business logic server.
        /// </summary>
        /// <param name="curveId">Identifier of the requested curve.</param>
        /// <param name="comment">Comment information.</param>
        public void SetCurveComment(CurveId curveId, string comment)
        {
            Synchronizer.ExecuteOutgoingAction(Server.SetCurveComment, curveId, comment, false);
        }

        //----------------------------------------------------------------------------
        /// <summary>
        /// Gets the Comment information of the requested curve in the business logic server.
        /// </summary>
        /// <param name="curveId">Identifier of the requested curve.</param>
        /// <returns>Comment information of the requested curve.</returns>
        public string GetCurveComment(CurveId curveId)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetCurveComment, curveId);
        }

        /// <summary>
        /// Explicit interface member, so callers need an IBusinessLogic reference to open a data
        /// set for editing.
        /// </summary>
        bool IBusinessLogic.OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.OpenForEdit, dataType, ear, newDataSet);
        }

        public bool NewDataSet(OaeDataType dataType, Ear ear)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.NewDataSet, dataType, ear);
        }

        //==========================================================================================
        #region IBusinessLogicCallBack Interface

        public event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged;

        /// <summary>
        /// Explicit implementation keeps the raw server callback off the public surface; UI code
        /// subscribes to the DataChanged event instead.
        /// </summary>
        void IBusinessLogicCallBack.DataChanged(OaeDataType dataType, Ear ear, int curveIx, ModifyAction action)
        {
            // The handler is copied to a local before the null test, so a subscriber removed on
            // another thread between the test and the call cannot cause a null invocation;
            // callbacks may arrive concurrently because the callback behavior uses
            // ConcurrencyMode.Multiple without the synchronization context.
            EventHandler<EventArgs<CurveId, ModifyAction>> eventHandler = DataChanged;
            if (eventHandler != null)
            {
                // The curve index from the server is wrapped with its data type and ear into a
                // CurveId so subscribers get the same identifier type that GetCurve, SetCurve and
                // DeleteCurve accept.
                Synchronizer.ExecuteIncomingAction(
                    (LogicClient x, EventArgs<CurveId, ModifyAction> y) => { eventHandler(x, y); }, this,
                    new EventArgs<CurveId, ModifyAction>(new CurveId(dataType, ear, curveIx), action), false);
            }
        }

        #endregion

        //==========================================================================================
        //==========================================================================================
        #region IBusinessLogicCallBack Interface

        public DeviceState DeviceState
        {
            get
            {
                return Synchronizer.ExecuteOutgoingFunc
                    (() => Server.DeviceState);
            }
        }

        public event EventHandler<EventArgs<DeviceState>> DeviceStateChanged;

        public event EventHandler<EventArgs<MeatalResponse>> MeatalResponseChanged;

        public event EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>> LiveDpCurveChanged;

        public event EventHandler<EventArgs<TeSeOaeData, OaeDataType>> LiveTeSeDataChanged;

        public event EventHandler<EventArgs<int>> MeasurementProgressChanged;

        public event EventHandler<EventArgs<MeasurementStatus, OaeDataType>> MeasurementEnded;

        void IBusinessLogicCallBack.DeviceStateChanged(DeviceState e)
        {
            // Copy-then-test guards against the last subscriber detaching between the check and
            // the call.
            EventHandler<EventArgs<DeviceState>> eventHandler = DeviceStateChanged;
            if (eventHandler != null)
            {
                Synchronizer.ExecuteIncomingAction(
                    (LogicClient x, EventArgs<DeviceState> y) => { eventHandler(x, y); }, this,
                    new EventArgs<DeviceState>(e), false);
            }
        }

        void IBusinessLogicCallBack.MeatalResponseChanged(MeatalResponse meatalResponse)
        {
            EventHandler<EventArgs<MeatalResponse>> eventHandler = MeatalResponseChanged;
            if (eventHandler != null)
            {
                Synchronizer.ExecuteIncomingAction(
                    (LogicClient x, EventArgs<MeatalResponse> y) => { eventHandler(x, y); }, this,
                    new EventArgs<MeatalResponse>(meatalResponse), false);
            }
        }

        /// <summary>
        /// The server-side name LiveDpGramChanged is relayed to the public event
        /// LiveDpCurveChanged; the point index is passed on unchanged as the third argument.
        /// </summary>
        void IBusinessLogicCallBack.LiveDpGramChanged(DpCurve dpCurve, FrequencySpectrum frequencySpectrum, int dpPointIndex)
        {
            EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>> eventHandler = LiveDpCurveChanged;
            if (eventHandler != null)
            {
                Synchronizer.ExecuteIncomingAction(
                    (LogicClient x, EventArgs<DpCurve, FrequencySpectrum, int> y) => { eventHandler(x, y); }, this,
                    new EventArgs<DpCurve, FrequencySpectrum, int>(dpCurve, frequencySpectrum, dpPointIndex), false);
            }
        }

        void IBusinessLogicCallBack.LiveTeSeDataChanged(TeSeOaeData teSeData, OaeDataType dataType)
        {
            EventHandler<EventArgs<TeSeOaeData, OaeDataType>> eventHandler = LiveTeSeDataChanged;
            if (eventHandler != null)
            {
                Synchronizer.ExecuteIncomingAction(
                    (LogicClient x, EventArgs<TeSeOaeData, OaeDataType> y) => { eventHandler(x, y); }, this
                    , new EventArgs<TeSeOaeData, OaeDataType>(teSeData, dataType), false);
            }
        }

        /// <summary>
        /// The value is forwarded as received, with no clamping to a 0 to 100 range.
        /// </summary>
        void IBusinessLogicCallBack.MeasurementProgressChanged(int percentProgress)
        {
            EventHandler<EventArgs<int>> eventHandler = MeasurementProgressChanged;
            if (eventHandler != null)
            {
                Synchronizer.ExecuteIncomingAction(
                    (LogicClient x, EventArgs<int> y) => { eventHandler(x, y); }, this, new EventArgs<int>(percentProgress), false);
            }
        }

        /// <summary>
        /// The server callback is named DpGramMeasurementEnded, yet it raises the general
        /// MeasurementEnded event and carries the data type so subscribers can tell which
        /// measurement ended.
        /// </summary>
        void IBusinessLogicCallBack.DpGramMeasurementEnded(MeasurementStatus e, OaeDataType oaeDataType)
        {
            EventHandler<EventArgs<MeasurementStatus, OaeDataType>> eventHandler = MeasurementEnded;
            if (eventHandler != null)
            {
                // This is the only relay that passes true as the last argument to
                // ExecuteIncomingAction; every other callback passes false, so changing it alters
                // how the end of a measurement reaches subscribers compared with progress and
                // live-data events.
                Synchronizer.ExecuteIncomingAction(
                    (LogicClient x, EventArgs<MeasurementStatus, OaeDataType> y) => { eventHandler(x, y); }, this, new EventArgs<MeasurementStatus, OaeDataType>(e, oaeDataType), true);
            }
        }

        #endregion

        //==========================================================================================
        public int StartDpGramMeasurement(DpGramMeasurementSetup dpGramMeasurementSetup, bool doProbeFit)
        {
            // The int result comes straight from the server and is returned unchanged to the
            // caller.
            return Synchronizer.ExecuteOutgoingFunc(Server.StartDpGramMeasurement, dpGramMeasurementSetup, doProbeFit);
        }
        public int RemeasureDpPoint(OaeDataType dataType, PointId pointId, bool doProbeFit)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.RemeasureDpPoint, dataType, pointId, doProbeFit);
        }
        // -----------------------------------------------------------------------------
        public int StartDpIoMeasurement(DpIoMeasurementSetup dpIoMeasurementSetup, bool doProbeFit)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.StartDpIoMeasurement, dpIoMeasurementSetup, doProbeFit);
        }
        // -----------------------------------------------------------------------------
        public int StartTeMeasurement(TeMeasurementSetup teMeasurementSetup, bool doProbeFit)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.StartTeMeasurement, teMeasurementSetup, doProbeFit);
        }
        // -----------------------------------------------------------------------------
        public int StartSeMeasurement(SeMeasurementSetup seMeasurementSetup, bool doProbeFit)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.StartSeMeasurement, seMeasurementSetup, doProbeFit);
        }
        public int SetTeArtifactRejectLevel(double artifactRejectLevel)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.SetTeArtifactRejectLevel, artifactRejectLevel);
        }
        // -----------------------------------------------------------------------------
        public void AbortOperation()
        {
            Synchronizer.ExecuteOutgoingAction(Server.AbortOperation, false);
        }
        // -----------------------------------------------------------------------------
        /// <summary>
        /// Stops the measurement in progress.
        /// </summary>
        public void StopMeasurement()
        {
            Synchronizer.ExecuteOutgoingAction(Server.StopMeasurement, false);
        }
        // -----------------------------------------------------------------------------
        public int PauseMeasurement()
        {
            // The returned int is the server's value; ResumeMeasurement takes an index argument
            // that callers supply.
            return Synchronizer.ExecuteOutgoingFunc(Server.PauseMeasurement);
        }
        // -----------------------------------------------------------------------------
        public int ResumeMeasurement(int index)
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.ResumeMeasurement, index);
        }
        // -----------------------------------------------------------------------------
        public int StartProbeFit()
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.StartProbeFit);
        }
        // -----------------------------------------------------------------------------
        public int EndProbeFit()
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.EndProbeFit);
        }
        // -----------------------------------------------------------------------------
        public MeatalResponse GetMeatalResponse()
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetMeatalResponse);
        }
        // -----------------------------------------------------------------------------
        public DeviceInfo GetDeviceInfo()
        {
            return Synchronizer.ExecuteOutgoingFunc(Server.GetDeviceInfo);
        }
        // -----------------------------------------------------------------------------    

        public override void Dispose()
        {
            // Only delegates to the base class; no resources of its own are released here.
            base.Dispose();
        }

        #region Interface IBusinessLogic

        /// <summary>
        /// Forwards subscriptions to the base class event so that exceptions raised in the client
        /// base reach IBusinessLogic subscribers.
        /// </summary>
        event EventHandler<EventArgs<Exception>> IBusinessLogic.UnhandledExceptionOccured
        {
            add { UnhandledExceptionOccured += value; }
            remove { UnhandledExceptionOccured -= value; }
        }

        #endregion

        #region Interface IServerSurveilance

        /// <summary>
        /// Exposes the base class Initialized flag through the surveillance interface, read and
        /// write, with no extra logic.
        /// </summary>
        bool IServerSurveilance.Initialized
        {
            get
            {
                return Initialized;
            }
            set
            {
                Initialized = value;
            }
        }

        #endregion Interface IServerSurveilance
    }
}
