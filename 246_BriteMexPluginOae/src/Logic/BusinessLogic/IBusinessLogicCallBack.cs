/*
 * Callback contract through which the business logic service pushes device state, meatal response,
 * live curve, progress, measurement end and data change notices to clients. Every operation is
 * one-way, so the service does not wait for the client to handle it.
 */
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Logic.BusinessLogic
{
    public interface IBusinessLogicCallBack : ICallBack
    {
        [OperationContract(IsOneWay = true)]
        void DeviceStateChanged(DeviceState e);

        [OperationContract(IsOneWay = true)]
        void MeatalResponseChanged(MeatalResponse meatalResponse);

        [OperationContract(IsOneWay = true)]
        void LiveDpGramChanged(DpCurve dpCurve, FrequencySpectrum frequencySpectrum, int dpPointIndex);

        [OperationContract(IsOneWay = true)]
        void LiveTeSeDataChanged(TeSeOaeData teSeData, OaeDataType dataType);

        [OperationContract(IsOneWay = true)]
        void MeasurementProgressChanged(int percentProgress);

        [OperationContract(IsOneWay = true)]
        void DpGramMeasurementEnded(MeasurementStatus e, OaeDataType oaeDataType);

        /// <summary>
        /// Takes the same parameters as IMeasurementDataServerCallback.DataChanged.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void DataChanged(OaeDataType dataType, Ear ear, int curveIx, ModifyAction action);
    }
}
