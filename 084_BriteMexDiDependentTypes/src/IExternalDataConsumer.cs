/*
 * Contract that ExternalDataConsumerBase implements: it raises RequestDataUpdate when its cache is
 * empty and rebuilds the cache on UpdateData.
 */
using System;
using System.Collections.Generic;
using NorsaVel.NoahDataTypeCodes;
using BriteMex.Plugin;

namespace BriteMex.DiDependentTypes
{
    public interface IExternalDataConsumer
    {
        event EventHandler<EventArgs<IEnumerable<DataType>>> RequestDataUpdate;
        void UpdateData(IEnumerable<IAction> data);
        void DataUpdated();
        void ResetAll();
        IEnumerable<DataType> ConsumedDataTypes { get; }
    }

}
