/*
 * Gives the tinnitus configuration a fixed identity: every instance carries the same GUID with a
 * new view-settings category.
 */
using System;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Audiometry.TinnitusConfigurationModel.Interface
{
    public class TinnitusConfigurationId : ConfigurationModelId
    {
        public TinnitusConfigurationId() : base(new Guid("DC1F23A4-B966-473E-9210-CB586A31E051"), new ViewSettingsCategory())
        {

        }

        public static TinnitusConfigurationId UniqueId => TheId.Value;

        /// <summary>
        /// Lazy in its default mode is thread-safe, so concurrent first reads of UniqueId share one
        /// instance.
        /// </summary>
        private static readonly Lazy<TinnitusConfigurationId> TheId =
            new Lazy<TinnitusConfigurationId>(() => new TinnitusConfigurationId());
    }
}
