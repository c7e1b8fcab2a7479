/*
 * Describes a data change carrying only a new tester name.
 */
namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudiometricPropertiesTesterChange : IDataChange {
        string Tester { get; set; }
    }
}
