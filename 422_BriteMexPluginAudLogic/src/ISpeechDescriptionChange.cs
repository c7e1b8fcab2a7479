/*
 * Describes a data change pairing a speech description with its id.
 */
namespace BriteMex.Plugin.Aud.Logic {
    public interface ISpeechDescriptionChange : IDataChange {
        int Id { get; }
        string Description { get; }
    }
}
