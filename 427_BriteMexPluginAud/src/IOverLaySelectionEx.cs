/*
 * Extends IOverlaySelection with one more read/write toggle, SeverityReport.
 */
namespace BriteMex.Plugin.Aud
{
    public interface IOverLaySelectionEx : IOverlaySelection
    {
        bool SeverityReport { get; set; }
    }
}
