#region Using Directives

using System;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    /// <summary>
    ///     Singleton. Holds ids of all (even temporary) tympanometry setting instances.
    ///     Not included in all Ids
    /// </summary>
    public sealed class TympMeasurementSettingsModelId : SettingsModelId
    {
        #region Singleton

        /// <summary>
        /// Lazy creation means one shared instance, created on first use and safe across threads.
        /// </summary>
        private static readonly Lazy<TympMeasurementSettingsModelId> TheId = new Lazy<TympMeasurementSettingsModelId>(
            () => new TympMeasurementSettingsModelId());

        public static TympMeasurementSettingsModelId UniqueId => TheId.Value;

        /// <summary>
        /// This Guid is the identity every tymp command and event is routed by; keep it stable.
        /// </summary>
        private TympMeasurementSettingsModelId() : base(new Guid("BB279020-EAD5-490F-BD31-AFBEC317741B")) { }

        #endregion Singleton
    }
}
