/*
 * Exposes the free-style configuration's settings as read-only properties, combining the Pmm
 * configuration contract with the view-settings configuration contract.
 */
namespace IxbeVel.Pmm.FreeStyleConfigurationModel.Interface
{
	using IxbeVel.Pmm.Interface;
	using IxbeVel.Pmm.PmmConfigurationModel.Interface;
	using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

	public interface IFreeStyleConfiguration : IPmmConfiguration, IConfiguration<ViewSettingsCategory>
	{
		RangeDefinition RangeConfiguration { get; }

		OverlayDefinition OverlayConfiguration { get; }

		Scale? Scale { get; }

		CompressionRatioResolution? CompressionRatio { get; }

		FittingMode? FittingMode { get; }

		/// <summary>
		/// Nullable, like the F2B event's value, while the command's value is not.
		/// </summary>
		bool? F2B { get; }

		FrequencyWeighting? FrequencyWeighting { get; }

		CurveStyle? CurveStyle { get; }
	}
}
