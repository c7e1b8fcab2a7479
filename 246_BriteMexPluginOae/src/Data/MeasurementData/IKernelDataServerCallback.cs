/*
 * Two-way callback contract extending ICallBack, with one operation for each event of IKernelData:
 * each takes a ReturnValueEventArgs and returns one of the same type. None is marked one-way, so
 * the service waits for the client's reply, unlike IMeasurementDataServerCallback.
 */
using System.Collections.Generic;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.Types;
using BriteMex.Plugin.Oae.WcfUtility;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    public interface IKernelDataServerCallback : ICallBack
    {
        [OperationContract]
        ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>> GetHistoricalActions(ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>> argument);

        [OperationContract]
        ReturnValueEventArgs<DataTypeId, OaeDataContainer> GetMostRecentAction(ReturnValueEventArgs<DataTypeId, OaeDataContainer> argument);

        [OperationContract]
        ReturnValueEventArgs<MeasurementId, OaeDataContainer> GetSpecificAction(ReturnValueEventArgs<MeasurementId, OaeDataContainer> argument);

        /// <summary>
        /// Both names of an EditStatus alias send the same value; GoForSave and EndEditing, for
        /// example, both send 1.
        /// </summary>
        [OperationContract]
        ReturnValueEventArgs<OaeDataContainer, EditStatus, bool> ChangeEditStatus(ReturnValueEventArgs<OaeDataContainer, EditStatus, bool> argument);

        [OperationContract]
        ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool> UpdateAction(ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool> argument);

    }
}
