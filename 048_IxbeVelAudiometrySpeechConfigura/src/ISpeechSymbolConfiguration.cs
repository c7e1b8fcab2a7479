/*
 * Offers two symbol definition sets: the current one and the one named for the file system.
 */
namespace IxbeVel.Audiometry.SpeechConfigurationModel.Interface
{
    using IxbeVel.Audiometry.SpeechConfigurationModel.Interface.Common;

    public interface ISpeechSymbolConfiguration
    {
        SpeechSymbolDefinitions SpeechSymbolDefinitions { get; }

        SpeechSymbolDefinitions SpeechSymbolDefinitionsFileSystem { get; }
    }
}
