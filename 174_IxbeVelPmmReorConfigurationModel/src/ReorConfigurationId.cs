/*
 * Identifies this configuration model by a fixed GUID paired with a new ViewSettingsCategory.
 * UniqueId hands out one shared instance that is created lazily.
 */
using System;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;


namespace IxbeVel.Pmm.ReorConfigurationModel.Interface
{
    public class ReorConfigurationId : ConfigurationModelId
    {
        /// <summary>
        /// Lazy&lt;T&gt; in its default mode is thread-safe, so concurrent first reads of UniqueId
        /// create only one instance.
        /// </summary>
        private static readonly Lazy<ReorConfigurationId> TheId = new Lazy<ReorConfigurationId>( () => new ReorConfigurationId() );

        public ReorConfigurationId()
            : base( new Guid( "B4E066A3-1EDD-4429-B4AD-788689714561" ), new ViewSettingsCategory() )
        {
        }

        public static ReorConfigurationId UniqueId
        {
            get { return TheId.Value; }
        }
    }
}
