/*
 * Exposes one AllMeasurementData instance to two kinds of WCF clients through a single service
 * class: screens call the IMeasurementData operations and receive DataChanged, while the kernel
 * adapter calls the IKernelData operations and answers the data's storage requests. Every
 * operation goes to the data through the base class's SafeCall or SafeCallFunc. A client gets
 * events only after it calls EnableEvents, which picks a helper by the endpoint the call arrived
 * on. A MeasurementDataEventHelper subscribes to DataChanged, while a KernelDataEventHelper
 * subscribes to the five request events and copies the adapter's answers back into the request
 * args. Helpers unsubscribe in their Dispose, and the server disposes them before the data.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    /// <summary>
    /// The measurement data as the screens reach it over the "Oae.MeasurementData" host; changes
    /// come back through IMeasurementDataServerCallback.DataChanged.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IMeasurementDataServerCallback))]
    public interface IMeasurementDataServer : IMeasurementData, IWcfServer
    {
    }

    /// <summary>
    /// The measurement data as the kernel adapter reaches it; the storage requests
    /// (IKernelData's events) go back through IKernelDataServerCallback.
    /// </summary>
    [ServiceContract(CallbackContract = typeof(IKernelDataServerCallback))]
    public interface IKernelDataServer : IKernelData, IWcfServer
    {
    }

    /// <summary>
    /// The service behind both endpoints of the "Oae.MeasurementData" host (see Creator): one
    /// AllMeasurementData for all clients. EnableEvents connects the calling client's callback:
    /// the screens get DataChanged, the kernel adapter answers the storage requests.
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = DefaultServiceBehavior.InstanceContextMode_,
        ConcurrencyMode = DefaultServiceBehavior.ConcurrencyMode_,
        IncludeExceptionDetailInFaults = DefaultServiceBehavior.IncludeExceptionDetailInFaults,
        UseSynchronizationContext = DefaultServiceBehavior.UseSynchronizationContext,
        MaxItemsInObjectGraph = DefaultServiceBehavior.MaxItemsInObjectGraph)]
    public class MeasurementDataServer : ServerBase, IMeasurementDataServer, IKernelDataServer
    {
        /// <summary>
        /// Created with the server and disposed only in Dispose; every operation, event accessor
        /// and helper in this file works on this one instance.
        /// </summary>
        private readonly AllMeasurementData data = new AllMeasurementData();
        /// <summary>
        /// The helper of the kernel adapter's session, or null when none is connected; screen
        /// helpers are not kept here, only in the base class's session list.
        /// </summary>
        private KernelDataEventHelper kernelEventHelper;

        /// <summary>
        /// The base class reads its event helper from here, so it sees the kernel adapter's helper,
        /// or null while no adapter has called EnableEvents.
        /// </summary>
        protected override IEventHelper EventHelper
        {
            get { return kernelEventHelper; }
        }

        #region IWcfServer

        public void EnableEvents()
        {
            // The session id is read before DisableEvents runs and is then handed to the new
            // helper.
            string sessionId = CurrentSessionId;
            // Drops any helper the calling session already had, so calling EnableEvents twice does
            // not subscribe the same client twice and double every callback.
            DisableEvents();
            // The endpoint the call arrived on decides the role: calls over IKernelDataServer get
            // the storage-request helper, and every other endpoint is treated as a screen.
            if (Helpers.CalledViaEndPoint(typeof(IKernelDataServer)))
            {
                // The kernel helper is also stored in the field so EventHelper can return it; a
                // second adapter enabling events overwrites the field.
                kernelEventHelper = new KernelDataEventHelper(sessionId, data, OperationContext.Current.GetCallbackChannel<IKernelDataServerCallback>(), this);
                AddSessionHelper(kernelEventHelper);
            }
            else
            {
                AddSessionHelper(new MeasurementDataEventHelper(sessionId, data, OperationContext.Current.GetCallbackChannel<IMeasurementDataServerCallback>(), this));
            }
        }

        public void DisableEvents()
        {
            // RemoveSessionHelper returns the helper it removed, and the field is cleared only
            // when that was the kernel helper, so a screen disconnecting leaves the adapter's
            // helper in place.
            if (RemoveSessionHelper() == kernelEventHelper)
            {
                kernelEventHelper = null;
            }
        }

        /// <summary>
        /// Does nothing; a call that returns without a fault is its whole result.
        /// </summary>
        public void HeartBeat()
        {
        }

        #endregion

        #region IMeasurementData

        public int SessionId
        {
            get { return data.SessionId; }
        }

        public OaeDataContainer GetCurve(CurveId curveId)
        {
            return SafeCallFunc(data.GetCurve, curveId);
        }

        public OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier)
        {
            // The cast binds the method group to the three-parameter IMeasurementData member
            // rather than the two-parameter GetAllCurves that serves IKernelData further down.
            return SafeCallFunc(((IMeasurementData)data).GetAllCurves, dataType, ear, identifier);
        }

        public List<DataEntitySummary> GetHistoricalOverview(OaeDataType dataType, Ear ear)
        {
            return SafeCallFunc(data.GetHistoricalOverview, dataType, ear);
        }

        public void SetCurve(CurveId curveId, OaeDataContainer curve)
        {
            // The cast routes the call through the IMeasurementData member of the data.
            SafeCall(((IMeasurementData)data).SetCurve, curveId, curve);
        }

        public void SetCurveComment(CurveId curveId, string comment)
        {
            SafeCall(data.SetCurveComment, curveId, comment);
        }

        public string GetCurveComment(CurveId curveId)
        {
            return SafeCallFunc(data.GetCurveComment, curveId);
        }

        public void DeleteCurve(CurveId curveId)
        {
            SafeCall(data.DeleteCurve, curveId);
        }

        public void DeleteAllCurves(OaeDataType dataType, Ear ear)
        {
            SafeCall(data.DeleteAllCurves, dataType, ear);
        }

        public EarSwapResult SwapEarData(OaeDataType dataType)
        {
            return SafeCallFunc(data.SwapEarData, dataType);
        }

        public bool OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet)
        {
            return SafeCallFunc(data.OpenForEdit, dataType, ear, newDataSet);
        }

        public bool NewDataSet(OaeDataType dataType, Ear ear)
        {
            return SafeCallFunc(data.NewDataSet, dataType, ear);
        }

        /// <summary>
        /// Reaches the clients through their callbacks; in-process subscribers attach to the data itself.
        /// </summary>
        public event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged
        {
            add { data.DataChanged += value; }
            remove { data.DataChanged -= value; }
        }

        #endregion

        #region IKernelData

        public void NewSession()
        {
            SafeCall(data.NewSession);
        }

        public void ActionChanged(OaeDataContainer dataContainer)
        {
            // The cast selects the IKernelData member of the data, as it also does for
            // MeasurementsClosedForEditing.
            SafeCall(((IKernelData)data).ActionChanged, dataContainer);
        }

        public OaeDataContainer GetAllCurves(OaeDataType oaeDataType, Ear ear)
        {
            // This two-parameter overload, with no identifier, serves the kernel side.
            return SafeCallFunc(data.GetAllCurves, oaeDataType, ear);
        }

        public void MeasurementsClosedForEditing(DataTypeId[] dataTypeIds)
        {
            SafeCall(((IKernelData)data).MeasurementsClosedForEditing, dataTypeIds);
        }

        /// <summary>
        /// The five request events are implemented explicitly, so they are reached only through an
        /// IKernelData reference; each accessor subscribes directly on the data, just as the kernel
        /// helper does.
        /// </summary>
        event EventHandler<ReturnValueEventArgs<DataTypeId, OaeDataContainer>> IKernelData.GetMostRecentAction
        {
            add { data.GetMostRecentAction += value; }
            remove { data.GetMostRecentAction -= value; }
        }

        event EventHandler<ReturnValueEventArgs<MeasurementId, OaeDataContainer>> IKernelData.GetSpecificAction
        {
            add { data.GetSpecificAction += value; }
            remove { data.GetSpecificAction -= value; }
        }

        event EventHandler<ReturnValueEventArgs<OaeDataContainer, EditStatus, bool>> IKernelData.ChangeEditStatus
        {
            add { data.ChangeEditStatus += value; }
            remove { data.ChangeEditStatus -= value; }
        }

        event EventHandler<ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool>> IKernelData.UpdateAction
        {
            add { data.UpdateAction += value; }
            remove { data.UpdateAction -= value; }
        }

        event EventHandler<ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>>> IKernelData.GetHistoricalActions
        {
            add { data.GetHistoricalActions += value; }
            remove { data.GetHistoricalActions -= value; }
        }

        #endregion

        public void Dispose()
        {
            // Helpers are disposed first so they unhook from the data before the data itself is
            // disposed.
            DisposeSessionHelpers();
            data.Dispose();
        }
    }

    /// <summary>
    /// Passes the data's DataChanged on to one screen client.
    /// </summary>
    class MeasurementDataEventHelper : EventHelperBase<AllMeasurementData, IMeasurementDataServerCallback>
    {
        public MeasurementDataEventHelper(string sessionId, AllMeasurementData eventSource, IMeasurementDataServerCallback callback, IWcfServer server)
            : base(sessionId, eventSource, callback, server)
        {
            // Subscribing in the constructor means the client starts receiving changes as soon as
            // the helper exists; Dispose removes the handler again.
            eventSource.DataChanged += OnDataChanged;
        }

        private void OnDataChanged(object sender, EventArgs<CurveId, ModifyAction> e)
        {
            // The callback field is read once into a local, so the null check and the call use the
            // same channel even if the field is cleared meanwhile.
            var target = callback;
            if (target != null)
            {
                // The CurveId is split into data type, ear and curve index because the callback
                // takes them as separate arguments; Value1 carries the ModifyAction.
                SafeCallBack(target.DataChanged, e.Value.DataType, e.Value.Ear, e.Value.CurveIx, e.Value1);
            }
        }

        public override void Dispose()
        {
            // Without removing the handler, the data would keep this helper reachable and go on
            // calling its callback after disposal.
            if (eventSource != null)
            {
                eventSource.DataChanged -= OnDataChanged;
            }

            base.Dispose();
        }
    }

    /// <summary>
    /// Hands the data's storage requests to the kernel adapter and copies its answers back.
    /// </summary>
    class KernelDataEventHelper : EventHelperBase<AllMeasurementData, IKernelDataServerCallback>
    {
        public KernelDataEventHelper(string sessionId, AllMeasurementData eventSource, IKernelDataServerCallback callback, IWcfServer server)
            : base(sessionId, eventSource, callback, server)
        {
            // All five request events are subscribed at once, so from construction on, every
            // storage request the data raises is sent to this adapter.
            eventSource.GetMostRecentAction += OnGetMostRecentAction;
            eventSource.GetSpecificAction += OnGetSpecificAction;
            eventSource.ChangeEditStatus += OnChangeEditStatus;
            eventSource.UpdateAction += OnUpdateAction;
            eventSource.GetHistoricalActions += OnGetHistoricalActions;
        }

        /// <summary>
        /// Copies the adapter's answer into the request only when there is an answer, the answer
        /// carries a result and the request has none yet. For example, if another handler of the
        /// same event already set a result, the adapter's answer is ignored; if the callback
        /// returns null, the request stays without a result.
        /// </summary>
        private static void CopyResult<TArg, TRes>(ReturnValueEventArgs<TArg, TRes> answer, ReturnValueEventArgs<TArg, TRes> request)
        {
            if (answer != null && answer.HasResult && !request.HasResult)
            {
                request.SetResult(answer.Result);
            }
        }

        private void OnGetMostRecentAction(object sender, ReturnValueEventArgs<DataTypeId, OaeDataContainer> e)
        {
            var target = callback;
            if (target != null)
            {
                // The whole request args go to the adapter, and its answer comes back as an args
                // object; CopyResult moves that answer's result into e, the object the data reads
                // after raising the event.
                CopyResult(SafeCallBackFunc(target.GetMostRecentAction, e), e);
            }
        }

        private void OnGetSpecificAction(object sender, ReturnValueEventArgs<MeasurementId, OaeDataContainer> e)
        {
            var target = callback;
            if (target != null)
            {
                CopyResult(SafeCallBackFunc(target.GetSpecificAction, e), e);
            }
        }

        private void OnChangeEditStatus(object sender, ReturnValueEventArgs<OaeDataContainer, EditStatus, bool> e)
        {
            var target = callback;
            if (target != null)
            {
                // The type arguments are given so both the request and the answer are treated as
                // requests with a bool result; only Result is copied back, so the EditStatus part
                // stays as the data sent it.
                CopyResult<OaeDataContainer, bool>(SafeCallBackFunc(target.ChangeEditStatus, e), e);
            }
        }

        private void OnUpdateAction(object sender, ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool> e)
        {
            var target = callback;
            if (target != null)
            {
                // As above, only the bool result returns to the data, and the ModifyActionDetailed
                // part is left untouched.
                CopyResult<List<OaeDataContainer>, bool>(SafeCallBackFunc(target.UpdateAction, e), e);
            }
        }

        private void OnGetHistoricalActions(object sender, ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>> e)
        {
            var target = callback;
            if (target != null)
            {
                CopyResult(SafeCallBackFunc(target.GetHistoricalActions, e), e);
            }
        }

        public override void Dispose()
        {
            if (eventSource != null)
            {
                // All five handlers are removed, since any left behind would keep forwarding
                // requests after disposal.
                eventSource.GetMostRecentAction -= OnGetMostRecentAction;
                eventSource.GetSpecificAction -= OnGetSpecificAction;
                eventSource.ChangeEditStatus -= OnChangeEditStatus;
                eventSource.UpdateAction -= OnUpdateAction;
                eventSource.GetHistoricalActions -= OnGetHistoricalActions;
            }

            base.Dispose();
        }
    }
}
