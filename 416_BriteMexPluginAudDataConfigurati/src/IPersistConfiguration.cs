/*
 * Declares a format-agnostic counterpart of IConfiguration: each section is typed as object and
 * can be both read and set. A persistence layer can store and load sections without knowing their
 * concrete types. It lists TinnitusViewOptions, which IConfiguration lacks, and has no
 * RuntimeState.
 */
namespace BriteMex.Plugin.Aud.Data.Configuration
{
	/// <summary>
	/// Every member is an object, so callers must cast to the expected section type after loading.
	/// The interface does no type checking.
	/// </summary>
	public interface IPersistConfiguration // interface for the format agnostic configuration.
	{
		object GeneralViewOptions { get; set; }
		object SpeechViewOptions { get; set; }
		object ToneViewOptions { get; set; }
		object LipReadViewOptions { get; set; }
		object AmtasViewOptions { get; set; }
		object BekesyViewOptions { get; set; }
		object TinnitusViewOptions { get; set; }
		object PediatricViewOptions { get; set; }
		object LoudnessScalingViewOptions { get; set; }
		object ANLViewOptions { get; set; }

		object GeneralMeasurementSettings { get; set; }
		object SpeechMeasurementSettings { get; set; }
		object ToneMeasurementSettings { get; set; }
		object SISIMeasurementSettings { get; set; }
		object ABLBMeasurementSettings { get; set; }
		object MLDMeasurementSettings { get; set; }
		object DLIMeasurementSettings { get; set; }
		object QuickSINMeasurementSettings { get; set; }
		object LipReadMeasurementSettings { get; set; }
		object AmtasMeasurementSettings { get; set; }
		object BekesyMeasurementSettings { get; set; }
		object TinnitusMeasurementSettings { get; set; }
		object PediatricMeasurementSettings { get; set; }
		object LoudnessScalingMeasurementSettings { get; set; }
		object ANLMeasurementSettings { get; set; }

		object PluginConfiguration { get; set; }
	}
}
