/*
 * Identifies the ABLB configuration by a fixed Guid in the view-settings category, with a lazily
 * created shared instance offered through UniqueId.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System;
using System.Runtime.Serialization;

namespace IxbeVel.Audiometry.AblbConfigurationModel.Interface
{
    [DataContract]
    public class AblbConfigurationId : ConfigurationModelId
    {
        private static readonly Lazy<AblbConfigurationId> TheId = new Lazy<AblbConfigurationId>(() => new AblbConfigurationId());

        public static AblbConfigurationId UniqueId
        {
            get { return TheId.Value; }
        }

        /// <summary>
        /// Every instance is built with the same Guid and category, so separately constructed ids
        /// name the same configuration.
        /// </summary>
        public AblbConfigurationId() : base(new Guid("0A74A1E6-938A-4F6E-9300-FCC23A6F7814"), new ViewSettingsCategory())
        {

        }
    }

}
