/*
 * Wraps one audio measurement with the DateTime that identifies it in storage; that timestamp is
 * exposed as both DataId and DateOfMeasurement, so the two always match.
 */
using System;

using NorsaVel.DataStorage.Interface;
using BriteMex.Plugin.Aud.Logic;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    public class AudDataContainer : ISuppliedData<DateTime>
    {
        public AudDataContainer(IAudioMeasurement content, DateTime dataId)
        {
            Content = content;
            DataId = dataId;
            DateOfMeasurement = dataId;
        }

        public IAudioMeasurement Content { get; private set; }

        public DateTime DataId { get; private set; }

        public DateTime DateOfMeasurement { get; private set; }
    }
}
