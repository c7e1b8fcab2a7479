using System;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Pmm.RearConfigurationModel.Interface
{
    /// <summary>
    /// Ids for the configuration section model.
    /// </summary>
    public class RearConfigurationId : ConfigurationModelId
    {
        /// <summary>
        /// Lazy defers construction until UniqueId is first read and creates only one shared
        /// instance even under concurrent first access, so all callers compare against the same
        /// identifier object.
        /// </summary>
        private static readonly Lazy<RearConfigurationId> TheId = new Lazy<RearConfigurationId>(() => new RearConfigurationId());

        /// <summary>
        /// Initializes a new instance of the <see cref="RearConfigurationId"/> class.
        /// </summary>
        public RearConfigurationId()
            : base(new Guid("27B25036-BE1F-4FAD-AFF5-993579722C5C"), new ViewSettingsCategory())
        {
        }

        /// <summary>
        /// Gets the singleton instance of this class.
        /// </summary>
        public static RearConfigurationId UniqueId
        {
            get
            {
                return TheId.Value;
            }
        }
    }
}
