/*
 * A view-settings configuration that adds the selected tinnitus test timestamp, which may be null.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;
using System;

namespace IxbeVel.Audiometry.TinnitusConfigurationModel.Interface
{
    public interface ITinnitusConfiguration : IConfiguration<ViewSettingsCategory>
    {
        DateTime? SelectedTinnitusTestTimeStamp { get; }
    }
}
