/*
 * WCF service contract for the business logic layer. It repeats every member of IMeasurementData
 * with the same signature and adds SaveCurrentCurve, device state and measurement start, pause,
 * resume, stop and probe fit operations. Its events are plain .NET events outside the contract.
 * Over WCF, all but UnhandledExceptionOccured have a one-way counterpart in
 * IBusinessLogicCallBack, some under another name: LiveDpCurveChanged is carried by
 * LiveDpGramChanged and MeasurementEnded by DpGramMeasurementEnded.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Data.MeasurementData;
using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    [ServiceContract]
    public interface IBusinessLogic : IDisposable
    {
        /// <summary>
        /// IBusinessLogicCallBack has no operation for this event.
        /// </summary>
        event EventHandler<EventArgs<Exception>> UnhandledExceptionOccured;

        /// <summary>
        /// Only the getter is an operation, so clients can read the session id over WCF but not set
        /// it.
        /// </summary>
        int SessionId { [OperationContract] get; }

        [OperationContract]
        OaeDataContainer GetCurve(CurveId curveId);

        [OperationContract]
        OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier);

        [OperationContract]
        List<DataEntitySummary> GetHistoricalOverview(OaeDataType dataType, Ear ear);

        [OperationContract]
        void SetCurve(CurveId curveId, OaeDataContainer curve);

        [OperationContract]
        void DeleteCurve(CurveId curveId);

        [OperationContract]
        void DeleteAllCurves(OaeDataType dataType, Ear ear);

        [OperationContract]
        EarSwapResult SwapEarData(OaeDataType dataType);

        [OperationContract]
        void SaveCurrentCurve(CurveId curveId);

        // Sets a new comment for the specified action, does not modify any data
        [OperationContract]
        void SetCurveComment(CurveId curveId, string comment);

        [OperationContract]
        string GetCurveComment(CurveId curveId);

        [OperationContract]
        bool OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet);

        [OperationContract]
        bool NewDataSet(OaeDataType dataType, Ear ear);

        #region Device info and event propagation
        /// <summary>
        /// Read-only over WCF, like SessionId.
        /// </summary>
        DeviceState DeviceState { [OperationContract] get; }

        event EventHandler<EventArgs<DeviceState>> DeviceStateChanged;
        event EventHandler<EventArgs<MeatalResponse>> MeatalResponseChanged;
        /// <summary>
        /// The three arguments match the curve, frequency spectrum and dpPointIndex parameters of
        /// LiveDpGramChanged in IBusinessLogicCallBack.
        /// </summary>
        event EventHandler<EventArgs<DpCurve, FrequencySpectrum, int>> LiveDpCurveChanged;
        event EventHandler<EventArgs<TeSeOaeData, OaeDataType>> LiveTeSeDataChanged;
        event EventHandler<EventArgs<int>> MeasurementProgressChanged;
        event EventHandler<EventArgs<MeasurementStatus, OaeDataType>> MeasurementEnded;
        /// <summary>
        /// Uses the same event type as IMeasurementData.DataChanged. Over WCF, the callback sends
        /// data type, ear and curve index instead of a CurveId.
        /// </summary>
        event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged;
        #endregion

        #region Actions
        /// <summary>
        /// Each Start operation and RemeasureDpPoint takes a doProbeFit flag and returns an int.
        /// StartProbeFit and EndProbeFit are separate operations.
        /// </summary>
        [OperationContract]
        int StartDpGramMeasurement(DpGramMeasurementSetup dpGramMeasurementSetup, bool doProbeFit);

        [OperationContract]
        int RemeasureDpPoint(OaeDataType dataType, PointId pointId, bool doProbeFit);

        [OperationContract]
        int StartDpIoMeasurement(DpIoMeasurementSetup dpIoMeasurementSetup, bool doProbeFit);

        [OperationContract]
        int StartTeMeasurement(TeMeasurementSetup teSeMeasurementSetup, bool doProbeFit);

        [OperationContract]
        int StartSeMeasurement(SeMeasurementSetup seMeasurementSetup, bool doProbeFit);

        [OperationContract]
        int SetTeArtifactRejectLevel(double artifactRejectLevel);

        [OperationContract]
        void StopMeasurement();

        [OperationContract]
        void AbortOperation();

        [OperationContract]
        int PauseMeasurement();

        [OperationContract]
        int ResumeMeasurement(int index);

        [OperationContract]
        int StartProbeFit();

        [OperationContract]
        int EndProbeFit();

        [OperationContract]
        MeatalResponse GetMeatalResponse();

        [OperationContract]
        DeviceInfo GetDeviceInfo();
        #endregion
    }
}
