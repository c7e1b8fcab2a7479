/*
 * Exposes the speech view configuration and the symbol configuration side by side.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
	public interface ISpeechConfigurationModel
	{
		ISpeechConfiguration SpeechConfiguration { get; }
        ISpeechSymbolConfiguration SymbolConfiguration { get; }
	}
}
