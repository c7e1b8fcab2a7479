/*
 * Identifies the configuration by a fixed GUID in the view-settings category and offers one lazily
 * created shared instance.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System;

namespace IxbeVel.Pmm.RecdConfigurationModel.Interface
{
    public class RecdConfigurationId : ConfigurationModelId
    {
        public RecdConfigurationId() : base(new Guid("A1F8D350-B5A3-480F-905E-333BF8742B26"), new ViewSettingsCategory())
        {
        }

        /// <summary>
        /// Lazy in its default mode builds this instance once, on the first UniqueId read, even
        /// with concurrent readers, though the public constructor can still create other instances.
        /// </summary>
        private static readonly Lazy<RecdConfigurationId> TheId = new Lazy<RecdConfigurationId>(() =>
        {
            return new RecdConfigurationId();
        });

        public static RecdConfigurationId UniqueId
        {
            get
            {
                return TheId.Value;
            }
        }
    }
}
