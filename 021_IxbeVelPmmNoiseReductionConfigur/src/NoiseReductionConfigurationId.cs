/*
 * Gives the noise reduction configuration a fixed Guid and a ViewSettingsCategory, with one shared
 * instance built lazily through UniqueId.
 */
using System;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Pmm.NoiseReductionConfigurationModel.Interface
{
    public class NoiseReductionConfigurationId : ConfigurationModelId
    {
        public static NoiseReductionConfigurationId UniqueId => TheId.Value;

        /// <summary>
        /// Lazy defers construction until UniqueId is first read, and its default mode is
        /// thread-safe.
        /// </summary>
        private static readonly Lazy<NoiseReductionConfigurationId> TheId = new Lazy<NoiseReductionConfigurationId>(() => new NoiseReductionConfigurationId()); 

        public NoiseReductionConfigurationId() : base(new Guid("072008B7-864E-415A-BCDF-CFD048C6B8BE"), new ViewSettingsCategory()) 
        { }
    }
}
