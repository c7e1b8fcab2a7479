/*
 * Read-only view of one audiogram point; TonePoint stores Level in tenths of a dB.
 */
namespace BriteMex.Plugin.Shared.Vsm.Data.StateStore
{
    public interface ITonePoint
    {
        int Frequency { get; }
        int Level { get; }
        bool Deletable { get; }
        bool Visible { get; }
        int MaskingLevel { get; }
        bool NoResponse { get; }
    }
}
