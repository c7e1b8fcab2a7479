/*
 * Wraps one HIT measurement record together with its DateTime identifier for the data-storage
 * supplier interface. Both values are fixed at construction.
 */
using System;
using NorsaVel.DataStorage.Interface;
using BriteMex.Plugin.Hit.Logic.Data;

namespace IxbeVel.Hit.ExternalReportingDataProvider
{
    public class HitDataContainer : ISuppliedData<DateTime>
    {
        public HitDataContainer(HitData content, DateTime dataId)

        {
            Content = content;
            DataId = dataId;
        }

        public HitData Content { get; }

        public DateTime DataId { get; }
    }
}
