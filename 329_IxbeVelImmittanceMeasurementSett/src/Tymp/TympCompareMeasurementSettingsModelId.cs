#region Using Directives

using System;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.Tymp
{
    /// <summary>
    ///     Singleton. Holds ids of all (even temporary) tympanometry setting instances.
    ///     Not included in all model ids.
    /// </summary>
    public sealed class TympCompareMeasurementSettingsModelId : SettingsModelId
    {
        #region Singleton

        /// <summary>
        /// Lazy gives a single thread-safe instance, so reference and Guid comparisons on UniqueId
        /// agree.
        /// </summary>
        private static readonly Lazy<TympCompareMeasurementSettingsModelId> TheId = new Lazy<TympCompareMeasurementSettingsModelId>(
            () => new TympCompareMeasurementSettingsModelId());

        public static TympCompareMeasurementSettingsModelId UniqueId => TheId.Value;

        /// <summary>
        /// The Guid identifies this model across the system; changing it breaks any match on the
        /// stored id.
        /// </summary>
        private TympCompareMeasurementSettingsModelId() : base(new Guid("FEEB6FB4-750C-4666-9836-5A7D72F214CD")) { }

        #endregion Singleton
    }
}
