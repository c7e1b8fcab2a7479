/*
 * Gives the global configuration one fixed identity: every instance has the same Guid in the view
 * settings category, and UniqueId shares a single instance.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System;

namespace IxbeVel.Common.GlobalConfigurationModel.Interface
{
    public class GlobalConfigurationId : ConfigurationModelId
    {
        /// <summary>
        /// Built on first read of UniqueId and reused afterwards; the default Lazy mode
        /// synchronizes that first creation across threads.
        /// </summary>
        private static readonly Lazy<GlobalConfigurationId> TheId = new Lazy<GlobalConfigurationId>(() => new GlobalConfigurationId());

        public GlobalConfigurationId() :
            base(new Guid("8340123D-BB77-40C6-B753-5973A945674F"), new ViewSettingsCategory())
        {
        }

        public static GlobalConfigurationId UniqueId
        {
            get { return TheId.Value; }
        }

    }
}
