/*
 * Identifies the SE configuration in the ViewSettingsCategory by a fixed GUID. UniqueId hands out
 * one shared instance that is created on first access.
 */
namespace IxbeVel.Oae.SeConfigurationModel.Interface
{
    using System;
    using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

    public class SeConfigurationId : ConfigurationModelId
    {
        public SeConfigurationId()
            : base(new Guid("00DD75C6-2DCD-4A09-8008-44035ACA3FE2"), new ViewSettingsCategory())
        {
        }

        public static SeConfigurationId UniqueId
        {
            get { return TheId.Value; }
        }

        /// <summary>
        /// The single-argument Lazy&lt;T&gt; constructor runs the factory only once even under
        /// concurrent first access.
        /// </summary>
        private static readonly Lazy<SeConfigurationId> TheId = new Lazy<SeConfigurationId>(() => new SeConfigurationId());
    }
}
