/*
 * Callback contract with one one-way operation that reports a curve change by data type, ear and
 * curve index.
 */
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    public interface IMeasurementDataServerCallback : ICallBack
    {
        [OperationContract(IsOneWay = true)]
        void DataChanged(OaeDataType dataType, Ear ear, int curveIx, ModifyAction modificationType);
    }
}
