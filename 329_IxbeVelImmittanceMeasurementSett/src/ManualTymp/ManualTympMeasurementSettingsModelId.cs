/*
 * Provides the single settings model id that manual tymp commands and events attach to, built
 * around a fixed GUID.
 */
#region Using Directives

using System;
using IxbeVel.Immittance.Interface;

#endregion

namespace IxbeVel.Immittance.MeasurementSettings.Interface.ManualTymp
{
    /// <summary>
    ///     Singleton. Holds ids of all (even temporary) manual tympanometry setting instances.
    /// </summary>
    public sealed class ManualTympMeasurementSettingsModelId : SettingsModelId
    {
        #region Singleton

        /// <summary>
        /// Lazy's default mode runs the factory at most once, even when several threads read it
        /// first, so UniqueId always returns the same instance.
        /// </summary>
        private static readonly Lazy<ManualTympMeasurementSettingsModelId> TheId = new Lazy<ManualTympMeasurementSettingsModelId>(()
            => new ManualTympMeasurementSettingsModelId());

        public static ManualTympMeasurementSettingsModelId UniqueId => TheId.Value;

        private ManualTympMeasurementSettingsModelId() : base(new Guid("547B8799-DFA9-4F59-9AB0-945B66C0BD4A")) { }

        #endregion Singleton
    }
}
