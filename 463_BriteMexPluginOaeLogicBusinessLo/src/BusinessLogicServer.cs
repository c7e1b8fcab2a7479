/*
 * Exposes one BusinessLogic object over WCF. Each IBusinessLogic member is passed to the logic
 * through the base class's SafeCall or SafeCallFunc, and each event accessor subscribes directly
 * on the logic. Constructing the server creates the logic, and with it a new UsbLiteDeviceHandler,
 * so the device handler lives as long as this service object. Clients get callbacks only after
 * EnableEvents, which attaches a LogicEventHelper for the calling session. That helper subscribes
 * to the logic's eight events, relays seven to the client's callback channel and sends exceptions
 * to the base class. DisableEvents and Dispose detach helpers, and Dispose releases the logic
 * after them.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.Logic.DeviceControl;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    /// <summary>
    /// The service behind the "Oae.Logic" host (see Creator), which the screens' LogicClient (473)
    /// reaches: one BusinessLogic for all clients. EnableEvents connects the calling client's
    /// IBusinessLogicCallBack to the logic's device and data events.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = DefaultServiceBehavior.InstanceContextMode_,
        ConcurrencyMode = DefaultServiceBehavior.ConcurrencyMode_,
        IncludeExceptionDetailInFaults = DefaultServiceBehavior.IncludeExceptionDetailInFaults,
        UseSynchronizationContext = DefaultServiceBehavior.UseSynchronizationContext,
        MaxItemsInObjectGraph = DefaultServiceBehavior.MaxItemsInObjectGraph)]
    public class BusinessLogicServer : ServerBase, IBusinessLogicServer
    {
        /// <summary>
        /// A field initializer, so the device control and the data client are built when the
        /// service object is constructed.
        /// </summary>
        private readonly BusinessLogic logic = new BusinessLogic(new UsbLiteDeviceHandler());
        /// <summary>
        /// The helper most recently attached by EnableEvents, or null after it was removed;
        /// EventHelper hands it to the base class.
        /// </summary>
        private LogicEventHelper lastEventHelper;

        protected override IEventHelper EventHelper
        {
            get { return lastEventHelper; }
        }

        #region IWcfServer

        public void EnableEvents()
        {
            // Read before DisableEvents runs and then given to the new helper.
            string sessionId = CurrentSessionId;
            // Removes any helper the calling session already had, so a repeated EnableEvents does
            // not deliver every event twice.
            DisableEvents();
            // Each call overwrites the field, so with several clients EventHelper returns only the
            // latest helper; earlier helpers are not removed here.
            lastEventHelper = new LogicEventHelper(sessionId, logic, OperationContext.Current.GetCallbackChannel<IBusinessLogicCallBack>(), this);
            AddSessionHelper(lastEventHelper);
        }

        public void DisableEvents()
        {
            // The field is cleared only when the removed helper is the one it holds; removing
            // another session's helper leaves it set.
            if (RemoveSessionHelper() == lastEventHelper)
            {
                lastEventHelper = null;
            }
        }

        /// <summary>
        /// Does nothing; a call that returns without a fault is its whole result.
        /// </summary>
        public void HeartBeat()
        {
        }

        #endregion

        #region IBusinessLogic

        public event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured
        {
            // Handlers added here are called in-process by the logic, separately from the helpers'
            // client callbacks.
            add { logic.UnhandledExceptionOccured += value; }
            remove { logic.UnhandledExceptionOccured -= value; }
        }

        public int SessionId
        {
            // A property is not a method group, so a lambda wraps the getter to pass it through
            // SafeCallFunc; DeviceState is handled the same way.
            get { return SafeCallFunc(() => logic.SessionId); }
        }

        public OaeDataContainer GetCurve(CurveId curveId)
        {
            return SafeCallFunc(logic.GetCurve, curveId);
        }

        public OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier)
        {
            return SafeCallFunc(logic.GetAllCurves, dataType, ear, identifier);
        }

        public List<DataEntitySummary> GetHistoricalOverview(OaeDataType dataType, Ear ear)
        {
            return SafeCallFunc(logic.GetHistoricalOverview, dataType, ear);
        }

        public void SetCurve(CurveId curveId, OaeDataContainer curve)
        {
            SafeCall(logic.SetCurve, curveId, curve);
        }

        public void DeleteCurve(CurveId curveId)
        {
            SafeCall(logic.DeleteCurve, curveId);
        }

        public void DeleteAllCurves(OaeDataType dataType, Ear ear)
        {
            SafeCall(logic.DeleteAllCurves, dataType, ear);
        }

        public EarSwapResult SwapEarData(OaeDataType dataType)
        {
            return SafeCallFunc(logic.SwapEarData, dataType);
        }

        public void SaveCurrentCurve(CurveId curveId)
        {
            // The logic picks the DP curve or the TE/SE data by the curve id's data type, and it
            // stores nothing when the device has no curve.
            SafeCall(logic.SaveCurrentCurve, curveId);
        }

        public void SetCurveComment(CurveId curveId, string comment)
        {
            SafeCall(logic.SetCurveComment, curveId, comment);
        }

        public string GetCurveComment(CurveId curveId)
        {
            return SafeCallFunc(logic.GetCurveComment, curveId);
        }

        public bool OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet)
        {
            return SafeCallFunc(logic.OpenForEdit, dataType, ear, newDataSet);
        }

        public bool NewDataSet(OaeDataType dataType, Ear ear)
        {
            return SafeCallFunc(logic.NewDataSet, dataType, ear);
        }

        public DeviceState DeviceState
        {
            get { return SafeCallFunc(() => logic.DeviceState); }
        }

        /// <summary>
        /// Like every event here, the accessor forwards to the logic, so the server keeps no
        /// subscriber list of its own.
        /// </summary>
        public event EventHandler<EventArgs<DeviceState>> DeviceStateChanged
        {
            add { logic.DeviceStateChanged += value; }
            remove { logic.DeviceStateChanged -= value; }
        }

        public event EventHandler<EventArgs<MeatalResponse>> MeatalResponseChanged
        {
            add { logic.MeatalResponseChanged += value; }
            remove { logic.MeatalResponseChanged -= value; }
        }

        public event EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>> LiveDpCurveChanged
        {
            add { logic.LiveDpCurveChanged += value; }
            remove { logic.LiveDpCurveChanged -= value; }
        }

        public event EventHandler<EventArgs<TeSeOaeData, OaeDataType>> LiveTeSeDataChanged
        {
            add { logic.LiveTeSeDataChanged += value; }
            remove { logic.LiveTeSeDataChanged -= value; }
        }

        public event EventHandler<EventArgs<int>> MeasurementProgressChanged
        {
            add { logic.MeasurementProgressChanged += value; }
            remove { logic.MeasurementProgressChanged -= value; }
        }

        public event EventHandler<EventArgs<MeasurementStatus, OaeDataType>> MeasurementEnded
        {
            add { logic.MeasurementEnded += value; }
            remove { logic.MeasurementEnded -= value; }
        }

        public event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged
        {
            add { logic.DataChanged += value; }
            remove { logic.DataChanged -= value; }
        }

        public int StartDpGramMeasurement(DpGramMeasurementSetup dpGramMeasurementSetup, bool doProbeFit)
        {
            // The start methods' int results come from the device unchanged.
            return SafeCallFunc(logic.StartDpGramMeasurement, dpGramMeasurementSetup, doProbeFit);
        }

        public int RemeasureDpPoint(OaeDataType dataType, PointId pointId, bool doProbeFit)
        {
            // The logic returns -1 when the point's curve has no stored DpCurve.
            return SafeCallFunc(logic.RemeasureDpPoint, dataType, pointId, doProbeFit);
        }

        public int StartDpIoMeasurement(DpIoMeasurementSetup dpIoMeasurementSetup, bool doProbeFit)
        {
            return SafeCallFunc(logic.StartDpIoMeasurement, dpIoMeasurementSetup, doProbeFit);
        }

        public int StartTeMeasurement(TeMeasurementSetup teSeMeasurementSetup, bool doProbeFit)
        {
            return SafeCallFunc(logic.StartTeMeasurement, teSeMeasurementSetup, doProbeFit);
        }

        public int StartSeMeasurement(SeMeasurementSetup seMeasurementSetup, bool doProbeFit)
        {
            return SafeCallFunc(logic.StartSeMeasurement, seMeasurementSetup, doProbeFit);
        }

        public int SetTeArtifactRejectLevel(double artifactRejectLevel)
        {
            return SafeCallFunc(logic.SetTeArtifactRejectLevel, artifactRejectLevel);
        }

        public void StopMeasurement()
        {
            SafeCall(logic.StopMeasurement);
        }

        public void AbortOperation()
        {
            SafeCall(logic.AbortOperation);
        }

        public int PauseMeasurement()
        {
            return SafeCallFunc(logic.PauseMeasurement);
        }

        public int ResumeMeasurement(int index)
        {
            return SafeCallFunc(logic.ResumeMeasurement, index);
        }

        public int StartProbeFit()
        {
            return SafeCallFunc(logic.StartProbeFit);
        }

        public int EndProbeFit()
        {
            return SafeCallFunc(logic.EndProbeFit);
        }

        public MeatalResponse GetMeatalResponse()
        {
            return SafeCallFunc(logic.GetMeatalResponse);
        }

        public DeviceInfo GetDeviceInfo()
        {
            return SafeCallFunc(logic.GetDeviceInfo);
        }

        #endregion

        public void Dispose()
        {
            // Helpers are disposed first so they unsubscribe from the logic before the device and
            // the data client are released.
            DisposeSessionHelpers();
            logic.Dispose();
        }
    }

    /// <summary>
    /// Passes the logic's device and data events on to one client's IBusinessLogicCallBack.
    /// </summary>
    class LogicEventHelper : EventHelperBase<BusinessLogic, IBusinessLogicCallBack>
    {
        public LogicEventHelper(string sessionId, BusinessLogic eventSource, IBusinessLogicCallBack callback, IWcfServer server)
            : base(sessionId, eventSource, callback, server)
        {
            // Subscribing in the constructor starts relaying at once; each event here has a
            // matching unsubscribe in Dispose.
            eventSource.DeviceStateChanged += OnDeviceStateChanged;
            eventSource.MeatalResponseChanged += OnMeatalResponseChanged;
            eventSource.LiveDpCurveChanged += OnLiveDpCurveChanged;
            eventSource.LiveTeSeDataChanged += OnLiveTeSeDataChanged;
            eventSource.MeasurementProgressChanged += OnMeasurementProgressChanged;
            eventSource.MeasurementEnded += OnMeasurementEnded;
            eventSource.DataChanged += OnDataChanged;
            eventSource.UnhandledExceptionOccured += OnUnhandledExceptionOccured;
        }

        private void OnDeviceStateChanged(object sender, EventArgs<DeviceState> e)
        {
            // Read once into a local, so the null check and the call use the same channel even if
            // the field is cleared meanwhile; the other handlers do the same.
            var target = callback;
            if (target != null)
            {
                SafeCallBack(target.DeviceStateChanged, e.Value);
            }
        }

        private void OnMeatalResponseChanged(object sender, EventArgs<MeatalResponse> e)
        {
            var target = callback;
            if (target != null)
            {
                SafeCallBack(target.MeatalResponseChanged, e.Value);
            }
        }

        private void OnLiveDpCurveChanged(object sender, EventArgs<DpCurve, FrequencySpectrum, int> e)
        {
            var target = callback;
            if (target != null)
            {
                // The logic's LiveDpCurveChanged maps to the callback's LiveDpGramChanged, with
                // the curve, the spectrum and the int passed in event order.
                SafeCallBack(target.LiveDpGramChanged, e.Value, e.Value1, e.Value2);
            }
        }

        private void OnLiveTeSeDataChanged(object sender, EventArgs<TeSeOaeData, OaeDataType> e)
        {
            var target = callback;
            if (target != null)
            {
                SafeCallBack(target.LiveTeSeDataChanged, e.Value, e.Value1);
            }
        }

        private void OnMeasurementProgressChanged(object sender, EventArgs<int> e)
        {
            var target = callback;
            if (target != null)
            {
                SafeCallBack(target.MeasurementProgressChanged, e.Value);
            }
        }

        private void OnMeasurementEnded(object sender, EventArgs<MeasurementStatus, OaeDataType> e)
        {
            var target = callback;
            if (target != null)
            {
                // Every measurement end goes to DpGramMeasurementEnded whatever its type; Value1
                // carries the OaeDataType, so the client can tell them apart.
                SafeCallBack(target.DpGramMeasurementEnded, e.Value, e.Value1);
            }
        }

        private void OnDataChanged(object sender, EventArgs<CurveId, ModifyAction> e)
        {
            var target = callback;
            if (target != null)
            {
                // CurveId is split into data type, ear and curve index as the callback expects,
                // with the ModifyAction last.
                SafeCallBack(target.DataChanged, e.Value.DataType, e.Value.Ear, e.Value.CurveIx, e.Value1);
            }
        }

        private void OnUnhandledExceptionOccured(object sender, EventArgs<Exception> e)
        {
            // Hands the exception to the base class's UnhandledExceptionOccured rather than to the
            // client callback, so this handler neither reads callback nor checks it for null.
            UnhandledExceptionOccured(e.Value);
        }

        public override void Dispose()
        {
            // Unsubscribing is skipped when the base class holds no event source.
            if (eventSource != null)
            {
                // All eight handlers are removed before the base disposes, so the logic no longer
                // reaches this helper or its client.
                eventSource.DeviceStateChanged -= OnDeviceStateChanged;
                eventSource.MeatalResponseChanged -= OnMeatalResponseChanged;
                eventSource.LiveDpCurveChanged -= OnLiveDpCurveChanged;
                eventSource.LiveTeSeDataChanged -= OnLiveTeSeDataChanged;
                eventSource.MeasurementProgressChanged -= OnMeasurementProgressChanged;
                eventSource.MeasurementEnded -= OnMeasurementEnded;
                eventSource.DataChanged -= OnDataChanged;
                eventSource.UnhandledExceptionOccured -= OnUnhandledExceptionOccured;
            }

            base.Dispose();
        }
    }
}
