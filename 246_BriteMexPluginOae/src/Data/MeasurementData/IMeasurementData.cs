/*
 * WCF service contract for stored OAE curves, addressed by CurveId or by data type and ear,
 * covering reading, writing, comments, deletion, ear swapping and editing. The DataChanged event
 * is outside the contract, and IMeasurementDataServerCallback carries it as data type, ear and
 * curve index.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    [ServiceContract]
    public interface IMeasurementData : IDisposable
    {
        /// <summary>
        /// Only the getter is an operation, so the session id is read-only over WCF.
        /// </summary>
        int SessionId { [OperationContract] get; }

        [OperationContract]
        OaeDataContainer GetCurve(CurveId curveId);

        /// <summary>
        /// This overload takes a DateTime identifier, while the IKernelData version takes only type
        /// and ear.
        /// </summary>
        [OperationContract]
        OaeDataContainer GetAllCurves(OaeDataType dataType, Ear ear, DateTime identifier);

        [OperationContract]
        List<DataEntitySummary> GetHistoricalOverview(OaeDataType dataType, Ear ear);

        [OperationContract]
        void SetCurve(CurveId curveId, OaeDataContainer curve);

        // Sets a new comment for the specified action, does not modify any data
        [OperationContract]
        void SetCurveComment(CurveId curveId, string comment);

        [OperationContract]
        string GetCurveComment(CurveId curveId);

        [OperationContract]
        void DeleteCurve(CurveId curveId);

        [OperationContract]
        void DeleteAllCurves(OaeDataType dataType, Ear ear);

        [OperationContract]
        EarSwapResult SwapEarData(OaeDataType dataType);

        [OperationContract]
        bool OpenForEdit(OaeDataType dataType, Ear ear, bool newDataSet);

        [OperationContract]
        bool NewDataSet(OaeDataType dataType, Ear ear);

        event EventHandler<EventArgs<CurveId, ModifyAction>> DataChanged;
    }
}
