/*
 * Identifies the reflex threshold settings model through a fixed GUID. Lazy builds a single
 * instance on the first UniqueId read, and the private constructor permits no other.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Threshold
{
    public class ReflexThresholdViewOptionModelId : SettingsModelId
    {
        private ReflexThresholdViewOptionModelId()
            : base(new Guid("08565620-EC03-4BF1-AF00-DDBEC860533D"))
        {
        }

        public static ReflexThresholdViewOptionModelId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<ReflexThresholdViewOptionModelId> TheId = new Lazy<ReflexThresholdViewOptionModelId>(() => new ReflexThresholdViewOptionModelId());
    }
}
