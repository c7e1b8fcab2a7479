/*
 * Fixed-Guid identifier for the speech mapping configuration in ViewSettingsCategory.
 */
using System;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface
{
    public class SpeechMappingConfigurationId : ConfigurationModelId
    {
        public static SpeechMappingConfigurationId UniqueId => TheId.Value;

        public SpeechMappingConfigurationId() : base(new Guid("E602406F-9501-4EA2-9E26-7C695FCFDF64"), new ViewSettingsCategory())
        {
        }

        /// <summary>
        /// Lazy&lt;T&gt; builds the instance on the first UniqueId access; its default mode runs
        /// the factory once, even across threads.
        /// </summary>
        private static readonly Lazy<SpeechMappingConfigurationId> TheId = new Lazy<SpeechMappingConfigurationId>(() => new SpeechMappingConfigurationId());
    }
}
