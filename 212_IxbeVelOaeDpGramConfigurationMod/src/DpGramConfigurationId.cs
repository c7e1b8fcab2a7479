/*
 * Defines the identity of the DP-gram configuration: each instance has the same fixed Guid and the
 * view-settings category, and one shared instance is kept for callers.
 */
namespace IxbeVel.Oae.DpGramConfigurationModel.Interface
{
    using System;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

    public class DpGramConfigurationId : ConfigurationModelId
    {
        public DpGramConfigurationId()
            : base (new Guid("B4577A01-9855-456C-ACDE-C167142D0E42"), new ViewSettingsCategory())
        {
        }

        /// <summary>
        /// The shared instance is built on first access only; Lazy by default lets just one thread
        /// run the factory.
        /// </summary>
        public static DpGramConfigurationId UniqueId { get { return TheId.Value; } }
        private static readonly Lazy<DpGramConfigurationId> TheId = new Lazy<DpGramConfigurationId>(() => new DpGramConfigurationId());
    }
}
