/*
 * WCF service contract, itself disposable, for session, action-change, curve and edit-closing
 * operations. Its five events are plain .NET events outside the WCF contract, and each event's
 * argument type is passed in and returned by the operation of the same name on
 * IKernelDataServerCallback.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using BriteMex.Plugin.Oae.Common.Types;

namespace BriteMex.Plugin.Oae.Data.MeasurementData
{
    [ServiceContract]
    public interface IKernelData : IDisposable
    {
        [OperationContract]
        void NewSession();

        // Callback events
        event EventHandler<ReturnValueEventArgs<DataTypeId, OaeDataContainer>> GetMostRecentAction;
        event EventHandler<ReturnValueEventArgs<MeasurementId, OaeDataContainer>> GetSpecificAction;
        event EventHandler<ReturnValueEventArgs<OaeDataContainer, EditStatus, bool>> ChangeEditStatus;
        event EventHandler<ReturnValueEventArgs<List<OaeDataContainer>, ModifyActionDetailed, bool>> UpdateAction;
        event EventHandler<ReturnValueEventArgs<DataTypeId, List<DataEntitySummary>>> GetHistoricalActions;

        [OperationContract]
        void ActionChanged(OaeDataContainer dataContainer);
        
        // Actions
        [OperationContract(Name = "IKernelData_GetAllCurves")]
        OaeDataContainer GetAllCurves(OaeDataType oaeDataType, Ear ear);

        /// <summary>
        /// Takes an array, so several data types can be reported in one call.
        /// </summary>
        [OperationContract]
        void MeasurementsClosedForEditing(DataTypeId[] dataTypeIds);
    }
}
