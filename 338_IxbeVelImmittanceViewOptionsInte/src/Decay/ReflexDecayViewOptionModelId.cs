/*
 * Identifies the reflex decay settings model by a fixed GUID. The private constructor and the Lazy
 * field give one shared instance, which is created the first time UniqueId is read.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.Decay
{
    public class ReflexDecayViewOptionModelId : SettingsModelId
    {
        private ReflexDecayViewOptionModelId()
            : base(new Guid("544D2B72-73BB-4855-B191-E7597C071EE7"))
        {
        }

        public static ReflexDecayViewOptionModelId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<ReflexDecayViewOptionModelId> TheId = new Lazy<ReflexDecayViewOptionModelId>(() => new ReflexDecayViewOptionModelId());
    }
}
