using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;
using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.NormativeData;
using ValdaVan.Modules.Common.ConfigurationRepository.Interface;

namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
	/// <summary>
	/// Speech settings stored in the view-settings configuration category.
	/// </summary>
	public interface ISpeechConfiguration : IConfiguration<ViewSettingsCategory>
	{
		/// <summary>
		/// Gets and sets the speech row sorting type.
		/// </summary>
		RowSortingType Sorting { get; set; }

		/// <summary>
		/// Gets and sets the speech test identifiers
        /// </summary>
		SpeechTestConfiguration SpeechTestConfiguration { get; set; }
        /// <summary>
        /// Nullable so an unset value can be told apart from an explicit choice.
        /// </summary>
        bool? ShowNormalizedGraphAxis { get; set; }
        SpeechAmbientNoiseConfiguration AmbientNoise { get; set; }

        /// <summary>
        /// Two separate normative curves; either may be null.
        /// </summary>
        SpeechNormativeData NormDataCurve1 { get; set; }
        SpeechNormativeData NormDataCurve2 { get; set; }
	}
}
