/*
 * Read-only view of the standard test configuration: an optional gain offset plus the SPL axis and
 * output ranges.
 */
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Hit.StandardTestConfigurationModel.Interface
{
    public interface IStandardTestConfiguration : IConfiguration<ViewSettingsCategory>
    {
        double? GainOffset { get;  }
        Range SplAxis { get;  }
        Range SplOutput { get;  }

    }
}
