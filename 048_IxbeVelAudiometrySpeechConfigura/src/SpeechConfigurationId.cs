/*
 * Identifies the speech configuration in the configuration repository by a fixed Guid and a
 * ViewSettingsCategory.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using System;
    using System.Runtime.Serialization;

    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

    /// <summary>
    /// Designates an id for the SpeechConfiguration.
    /// </summary>
    [DataContract]
    public class SpeechConfigurationId : ConfigurationModelId
    {
        public SpeechConfigurationId()
            : base(new Guid("C4464D94-7098-410F-AFCA-00159AD50AA6"), new ViewSettingsCategory())
        {
        }
        /// <summary>
        /// Returns one shared instance created on first access; Lazy's default mode creates it only
        /// once across threads. Separate constructor calls still build distinct objects with the
        /// same Guid.
        /// </summary>
        public static SpeechConfigurationId UniqueId
        {
            get { return TheId.Value; }
        }

        private static readonly Lazy<SpeechConfigurationId> TheId = new Lazy<SpeechConfigurationId>(() => new SpeechConfigurationId());
    }
}
