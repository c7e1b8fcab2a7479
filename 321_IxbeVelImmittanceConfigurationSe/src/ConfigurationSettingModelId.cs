/*
 * Supplies one lazily created identifier for the configuration settings aggregate: the private
 * constructor fixes a single GUID, and UniqueId returns that same instance on every read.
 */
using System;
using ValdaVan.Modules.Common.EventProcessing.Interface.DomainModeling;

namespace IxbeVel.Immittance.ConfigurationSettings.Interface
{
    public sealed class ConfigurationSettingModelId : AggregateId
    {
        /// <summary>
        /// Lazy's default mode is thread-safe, so concurrent first reads still create only one
        /// instance.
        /// </summary>
        static readonly Lazy<ConfigurationSettingModelId> TheId = new Lazy<ConfigurationSettingModelId>(() => new ConfigurationSettingModelId());

        private ConfigurationSettingModelId()
            : base(new Guid("51A4E7A1-361F-4700-8A13-B111FFEEE932"))
        {
        }

        public static ConfigurationSettingModelId UniqueId { get { return TheId.Value; } }
    }
}
