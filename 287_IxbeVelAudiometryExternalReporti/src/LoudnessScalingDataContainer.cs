/*
 * Wraps one LoudnessScalingData with a single DateTime. The constructor stores that same value as
 * both the data id and the measurement date, and the private setters are set only there, so the
 * two always match.
 */
using System;
using NorsaVel.DataStorage.Interface;
using BriteMex.LoudnessScaling.DataUtil;

namespace IxbeVel.Audiometry.ExternalReportingDataProvider
{
    public class LoudnessScalingDataContainer : ISuppliedData<DateTime>
    {
        public LoudnessScalingDataContainer(LoudnessScalingData content, DateTime dataId)
        {
            Content = content;
            DataId = dataId;
            DateOfMeasurement = dataId;
        }

        public LoudnessScalingData Content { get; private set; }
        public DateTime DataId { get; private set; }
        public DateTime DateOfMeasurement { get; private set; }

    }
}
