using System;

using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface
{
    // NOTE: ConfigurationId class must provide the const guid for the particular data store that the object will use.
    public class StandardTestConfigurationId : ConfigurationModelId
    {
        /// <summary>
        /// The fixed GUID selects the data store for these settings; changing it would point at a
        /// different store and orphan saved settings.
        /// </summary>
        public StandardTestConfigurationId() : base(new Guid("153F1E84-5A14-4495-AAF5-0EC0D2331A7E"), new ViewSettingsCategory())
        {}

        public static StandardTestConfigurationId UniqueId
        {
            get { return TheId.Value; }
        }
        /// <summary>
        /// Lazy gives one shared instance, built on first access and thread-safe by default.
        /// </summary>
        private static readonly Lazy<StandardTestConfigurationId> TheId =
            new Lazy<StandardTestConfigurationId>(() => new StandardTestConfigurationId());
    }
}
