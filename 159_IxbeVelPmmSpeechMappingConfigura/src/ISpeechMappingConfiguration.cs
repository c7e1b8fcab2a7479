/*
 * Read-only view of the speech mapping configuration in the ViewSettingsCategory; each of the five
 * settings is nullable, matching the values the updated events carry.
 */
using IxbeVel.Pmm.PmmConfigurationModel.Interface;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Pmm.SpeechMappingConfigurationModel.Interface
{
    public interface ISpeechMappingConfiguration : IConfiguration<ViewSettingsCategory>
    {
        Scale? Scale { get; }
        CompressionRatioResolution? CurveResolution { get; }
        CurveType? CurveType { get; }
        bool? BroadbandCorrection { get; }
        MeasurementType? MeasurementType { get; }
    }
}
