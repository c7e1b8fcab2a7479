/*
 * Describes a data change carrying an audiometer serial number to apply.
 */
namespace BriteMex.Plugin.Aud.Logic {
    public interface IAudiometerSNChange : IDataChange {
        string SerialNumber { get; set; }
    }
}
