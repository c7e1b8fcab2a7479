/*
 * Fixed-GUID identifier of the tymp screening settings model. UniqueId hands out one instance,
 * built by Lazy on first use, and the private constructor allows no other.
 */
using System;
using IxbeVel.Immittance.Interface;

namespace IxbeVel.Immittance.ViewOptions.Interface.TympScreening
{
    public sealed class TympScreeningViewOptionsModelId : SettingsModelId
    {
        private TympScreeningViewOptionsModelId()
            : base(new Guid("194D91FA-D56A-4730-8E20-EEF3127494B9"))
        {
        }

        public static TympScreeningViewOptionsModelId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<TympScreeningViewOptionsModelId> TheId = new Lazy<TympScreeningViewOptionsModelId>(() => new TympScreeningViewOptionsModelId());
    }
}
